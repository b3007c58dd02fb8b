/*
 * Builds an XNA avatar renderer from raw description bytes, a signed-in gamer or a random
 * description, then each Update advances either a preset idle animation or a custom animation
 * player and copies its 71 bone transforms into a buffer that Draw renders with the current facial
 * expression. The loaders read manager.projection, so manager must be assigned before LoadContent
 * or the first Update. The class never fills idleAnimations or customAnimations itself, so callers
 * must populate them before Update indexes them. Draw does nothing until Update has run at least
 * once, because hasSetBones gates it.
 */
using System;
using System.Collections.Generic;
using CustomAvatarAnimation;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
namespace Avatar_Showdown
{
    class Avatar
    {
        SignedInGamer Gamer;
        public Vector3 Position, Velocity , Rotation , Scale;
        public AvatarManager manager;
        public AvatarRenderer avatarRenderer;
        public AvatarDescription avatarDescription;
        private byte[] descriptionBytes;
        public AvatarExpression customExpression = new AvatarExpression();
        bool hasSetBones = false;
        /// <summary>
        /// Sized for the 71 avatar bones; both copy loops in Update and the head override at index
        /// 19 write into this one buffer.
        /// </summary>
        private Matrix[] currentBoneTransforms = new Matrix[71];
        /// <summary>
        /// Indexed directly by the enum value of currentType, so every AnimationType at or below
        /// Idle4 must fall within presetanimationlength.
        /// </summary>
        public AvatarAnimation[] idleAnimations = new AvatarAnimation[AvatarManager.presetanimationlength];
        public CustomAvatarAnimationPlayer[] customAnimations = new CustomAvatarAnimationPlayer[5];
        /// <summary>
        /// Starting at Idle4 makes the first Update take the idle branch.
        /// </summary>
        AnimationType currentType = AnimationType.Idle4;
        int animationIndex = 0;
        public bool IsIdling = false;
        public bool IsTurned = false;
        double turnTimer = 0;
        float turnRotation;
        /// <summary>
        /// Keeping Gamer null here makes checkForRenderer build from the stored bytes rather than a
        /// gamer profile.
        /// </summary>
        public Avatar(byte[] description){ descriptionBytes = description; Gamer = null;    }
        public Avatar(SignedInGamer gamer){    if (gamer != null)    {  Gamer = gamer; }   else    {    Gamer = null;    }     }
        public void LoadContent(){ Scale = Vector3.One; checkForRenderer(); }
        public void UnloadContent() {   UnloadAvatar();     }
        /// <summary>
        /// Source priority is description bytes, then the gamer, then random, and it applies only
        /// while no renderer exists; afterwards an invalid description is swapped for a random one.
        /// Because Update calls this every frame, a renderer released by UnloadContent is rebuilt
        /// on the next Update.
        /// </summary>
        void checkForRenderer(){  if (avatarRenderer == null ) { if (descriptionBytes != null) { LoadAvatarDescription(); } else { if (Gamer == null) { LoadRandomAvatar(); } else { LoadAvatar(); }   } } 
            if (avatarDescription != null) {  if (!avatarDescription.IsValid) { LoadRandomAvatar(); } }  }
        public void Update(GameTime gameTime)
        {
            // Velocity is in units per second, so at 60 fps a velocity of 30 moves Position by 0.5
            // per frame.
            Position += Velocity * (float)gameTime.ElapsedGameTime.TotalSeconds;
            checkForRenderer();
            hasSetBones = true;
            // Relies on the enum order, with every idle value declared at or below Idle4.
            if (currentType <= AnimationType.Idle4) //Idle
            {
                IsIdling = true;
                idleAnimations[(int)currentType].Update(gameTime.ElapsedGameTime, false);
                for (int i = 0; i < 71; i++)
                {
                    currentBoneTransforms[i] = this.idleAnimations[(int)currentType].BoneTransforms[i];
                }
            }
            else
            {
                TimeSpan elapsedTime = TimeSpan.FromSeconds(gameTime.ElapsedGameTime.TotalSeconds);
                IsIdling = false;
                // Kick, Stance and Angry are not advanced, so they hold the pose at the start
                // position PlayAnimation set.
                if (currentType != AnimationType.Kick && currentType != AnimationType.Stance && currentType != AnimationType.Angry)
                {
                    this.customAnimations[animationIndex].Update(elapsedTime, false);
                }
                for (int i = 0; i < 71; i++)
                {
                    currentBoneTransforms[i] = this.customAnimations[animationIndex].BoneTransforms[i];
                }
                // Rewinding once the position reaches Length makes custom animations loop.
                if (this.customAnimations[animationIndex].CurrentPosition.TotalSeconds >= this.customAnimations[animationIndex].Length.TotalSeconds)
                {
                    this.customAnimations[animationIndex].CurrentPosition = TimeSpan.Zero;
                }
            }
            if (this.avatarRenderer != null)
            {
                this.avatarRenderer.View = manager.view;
                // The order is scale, then yaw/pitch/roll, then a translation by the negated
                // position times unitScale (1/255); a Position.X of 255 places the model at X =
                // -1.
                this.avatarRenderer.World = Matrix.CreateScale(this.Scale) * Matrix.CreateFromYawPitchRoll(Rotation.Y, Rotation.X, Rotation.Z) * Matrix.CreateTranslation(-this.Position * Sts.unitScale);
            }
            // While IsTurned is set, bone 19 is overwritten after the animation copy each frame,
            // so the head yaw replaces that bone's animated transform.
            if (IsTurned)
            {
                turnTimer -= gameTime.ElapsedGameTime.TotalSeconds;
                currentBoneTransforms[19] = Matrix.CreateRotationY(this.turnRotation);
            }
            else
            {
                turnTimer = 0;
                IsTurned = false;
            }      
        }
        public void Draw(GameTime gameTime)
        {
            if (this.avatarRenderer != null && hasSetBones == true)
            {
                // A fixed light direction of (-100, 0, 1), pointing almost entirely along negative
                // X.
                this.avatarRenderer.LightDirection = Vector3.UnitZ - Vector3.UnitX*100;
                this.avatarRenderer.Draw(this.currentBoneTransforms , customExpression);
            }
        }
        /// <summary>
        /// The local animationIndex shadows the field and is copied to it only at the end. Massage
        /// maps to slot 0, Bed to slot 2 and Chair to slot 4; every other type rewinds
        /// idleAnimations at its enum value and keeps slot 0. For example, PlayAnimation(Chair)
        /// rewinds customAnimations[4] and leaves the field at 4.
        /// </summary>
        public void PlayAnimation(AnimationType animationType)
        {
            int animationIndex = 0;
            currentType = animationType;
            if (animationType == AnimationType.Massage)
            {
                animationIndex = 0;
            }
            else if (animationType == AnimationType.Chair)
            {
                animationIndex = 4;
            }
            else if (animationType == AnimationType.Bed)
            {
                animationIndex = 2;
            }
            else
            {
                // Indexes idleAnimations by the enum value.
                this.idleAnimations[(int)currentType].CurrentPosition = TimeSpan.Zero;
            }
            // Punch starts half a second into its clip instead of at zero.
            if (animationType == AnimationType.Punch)
            {
                this.customAnimations[animationIndex].CurrentPosition = TimeSpan.FromSeconds(0.5);
            }
            else
            {
                this.customAnimations[animationIndex].CurrentPosition = TimeSpan.Zero;
            }
            this.animationIndex = animationIndex;
        }
        /// <summary>
        /// The rotation is in radians, since Update feeds it to Matrix.CreateRotationY for bone 19.
        /// </summary>
        public void RotateHead(float rotation)
        {
            this.turnRotation = rotation;
            IsTurned = true;
            turnTimer = 1;
        }
        /// <summary>
        /// Each case writes raw enum values for the mouth, both eyes and both eyebrows; the default
        /// case sets all five to 0.
        /// </summary>
        public void SetExpression(ExpressionType expressionType) {
            switch (expressionType)
            {
                case ExpressionType.Xzibit:
                    customExpression.Mouth = (AvatarMouth)0;
                    customExpression.LeftEye = (AvatarEye)0;
                    customExpression.RightEye = (AvatarEye)0;
                    customExpression.LeftEyebrow = (AvatarEyebrow)1;
                    customExpression.RightEyebrow = (AvatarEyebrow)1;
                    break;
                case ExpressionType.Tired:
                    customExpression.Mouth = (AvatarMouth)5;
                    customExpression.LeftEye = (AvatarEye)7;
                    customExpression.RightEye = (AvatarEye)7;
                    customExpression.LeftEyebrow = (AvatarEyebrow)4;
                    customExpression.RightEyebrow = (AvatarEyebrow)4;
                    break;
                case ExpressionType.Normal:
                    customExpression.Mouth = (AvatarMouth)7;
                    customExpression.LeftEye = (AvatarEye)1;
                    customExpression.RightEye = (AvatarEye)1;
                    customExpression.LeftEyebrow = (AvatarEyebrow)1;
                    customExpression.RightEyebrow = (AvatarEyebrow)1;
                    break;
                case ExpressionType.f1:
                    customExpression.Mouth = (AvatarMouth)6;
                    customExpression.LeftEye = (AvatarEye)4;
                    customExpression.RightEye = (AvatarEye)4;
                    customExpression.LeftEyebrow = (AvatarEyebrow)3;
                    customExpression.RightEyebrow = (AvatarEyebrow)3;
                    break;
                case ExpressionType.f2:
                    customExpression.Mouth = (AvatarMouth)5;
                    customExpression.LeftEye = (AvatarEye)9;
                    customExpression.RightEye = (AvatarEye)9;
                    customExpression.LeftEyebrow = (AvatarEyebrow)4;
                    customExpression.RightEyebrow = (AvatarEyebrow)4;
                    break;
                case ExpressionType.f3:
                    customExpression.Mouth = (AvatarMouth)8;
                    customExpression.LeftEye = (AvatarEye)6;
                    customExpression.RightEye = (AvatarEye)6;
                    customExpression.LeftEyebrow = (AvatarEyebrow)2;
                    customExpression.RightEyebrow = (AvatarEyebrow)2;
                    break;
                case ExpressionType.Happy:
                    customExpression.Mouth = (AvatarMouth)6;
                    customExpression.LeftEye = (AvatarEye)6;
                    customExpression.RightEye = (AvatarEye)6;
                    customExpression.LeftEyebrow = (AvatarEyebrow)4;
                    customExpression.RightEyebrow = (AvatarEyebrow)4;
                    break;
                case ExpressionType.Dead:
                    customExpression.Mouth = (AvatarMouth)5;
                    customExpression.LeftEye = (AvatarEye)9;
                    customExpression.RightEye = (AvatarEye)9;
                    customExpression.LeftEyebrow = (AvatarEyebrow)4;
                    customExpression.RightEyebrow = (AvatarEyebrow)4;
                    break;
                case ExpressionType.Ready:
                    customExpression.Mouth = (AvatarMouth)2;
                    customExpression.LeftEye = (AvatarEye)7;
                    customExpression.RightEye = (AvatarEye)7;
                    customExpression.LeftEyebrow = (AvatarEyebrow)2;
                    customExpression.RightEyebrow = (AvatarEyebrow)2;
                    break;
                case ExpressionType.Angry:
                    customExpression.Mouth = (AvatarMouth)2;
                    customExpression.LeftEye = (AvatarEye)2;
                    customExpression.RightEye = (AvatarEye)2;
                    customExpression.LeftEyebrow = (AvatarEyebrow)2;
                    customExpression.RightEyebrow = (AvatarEyebrow)2;
                    break;
                case ExpressionType.Sad:
                    customExpression.Mouth = (AvatarMouth)1;
                    customExpression.LeftEye = (AvatarEye)1;
                    customExpression.RightEye = (AvatarEye)1;
                    customExpression.LeftEyebrow = (AvatarEyebrow)1;
                    customExpression.RightEyebrow = (AvatarEyebrow)1;
                    break;
                case ExpressionType.Dazed:
                    customExpression.Mouth = (AvatarMouth)5;
                    customExpression.LeftEye = (AvatarEye)5;
                    customExpression.RightEye = (AvatarEye)5;
                    customExpression.LeftEyebrow = (AvatarEyebrow)3;
                    customExpression.RightEyebrow = (AvatarEyebrow)3;
                    break;
                case ExpressionType.Random:
                    // Random.Next has an exclusive upper bound, so eyes and mouth get 0 to 13 and
                    // eyebrows 0 to 4.
                    customExpression.LeftEye = (AvatarEye)Tools.Random.Next(0, 14);
                    customExpression.RightEye = (AvatarEye)Tools.Random.Next(0, 14);
                    customExpression.Mouth = (AvatarMouth)Tools.Random.Next(0, 14);
                    customExpression.LeftEyebrow = (AvatarEyebrow)Tools.Random.Next(0, 5);
                    customExpression.RightEyebrow = (AvatarEyebrow)Tools.Random.Next(0, 5);
                    break;
                default: 
                    customExpression.Mouth = (AvatarMouth)0;
                    customExpression.LeftEye = (AvatarEye)0;
                    customExpression.RightEye = (AvatarEye)0;
                    customExpression.LeftEyebrow = (AvatarEyebrow)0;
                    customExpression.RightEyebrow = (AvatarEyebrow)0;
                    break;
            }
        }
        void LoadAvatar(){    TryToLoadUserAvatar();  }
        /// <summary>
        /// Returns true whenever a gamer exists, even if it fell back to a random avatar, and false
        /// when there is no gamer, leaving the renderer null; LoadAvatar discards this result.
        /// </summary>
        bool TryToLoadUserAvatar()
        {
            UnloadAvatar();
            if (this.Gamer != null)
            {
                this.avatarDescription = this.Gamer.Avatar;
                // A gamer with no valid avatar gets a random description instead of an unusable
                // renderer.
                if (avatarDescription.IsValid)
                {
                    avatarRenderer = new AvatarRenderer(avatarDescription);
                    avatarRenderer.Projection = manager.projection;
                }
                else LoadRandomAvatar();
                return true;
            }
            return false; 
        }
        /// <summary>
        /// Like the other loaders, this disposes any previous renderer first and copies the
        /// manager's projection, because Update only sets View and World.
        /// </summary>
        void LoadRandomAvatar()
        {
            UnloadAvatar();
            avatarDescription = AvatarDescription.CreateRandom();
            avatarRenderer = new AvatarRenderer(avatarDescription);
            avatarRenderer.Projection = manager.projection;
        }
        void LoadAvatarDescription()       
        {
            UnloadAvatar();
            // The byte-built description is not checked here; checkForRenderer replaces it with a
            // random one if IsValid is false.
            this.avatarDescription = new AvatarDescription(descriptionBytes);
            avatarRenderer = new AvatarRenderer(avatarDescription);
            avatarRenderer.Projection = manager.projection;
        }         

        /// <summary>
        /// Nulling the field after Dispose is what lets checkForRenderer detect the missing
        /// renderer and rebuild it.
        /// </summary>
        void UnloadAvatar()
        {
            if (avatarRenderer != null)
            {
                avatarRenderer.Dispose();
                avatarRenderer = null;
            }
        }

    }
}
