/*
 * Owns the camera matrices and the list of avatars, and gives each added avatar a back-reference
 * plus copies of one shared set of preset idle animations and custom animation players.
 * LoadContent must run before AddAvatar, so those arrays are filled before they are copied and
 * before the avatar's own LoadContent is called. Each frame, Update rebuilds the view from the
 * clamped orbit camera and then updates every avatar. Draw renders either all avatars or only
 * chosen list positions.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework;

namespace Avatar_Showdown
{
    class AvatarManager
    {
        /// <summary>
        /// Size of the idle animation array. LoadContent fills fixed slots 0 to 7 and then the slot
        /// at this value minus one, so any value other than 9 leaves gaps or overwrites slot 7.
        /// </summary>
        public static int presetanimationlength = 9;

        /// <summary>
        /// Its translation is the orbit center that the camera follows and looks at.
        /// </summary>
        public Matrix world;
        public Matrix view;
        public Matrix projection;

        public List<Avatar> avatars;

        /// <summary>
        /// Orbit angles in radians plus distance; UpdateCamera clamps them every frame before it
        /// builds the view.
        /// </summary>
        private float cameraArc = CameraDefaultArc;
        private float cameraRotation = CameraDefaultRotation;
        private float cameraDistance = CameraDefaultDistance;

        private const float CameraDefaultArc = MathHelper.Pi / 10;
        private const float CameraDefaultRotation = MathHelper.Pi;
        private const float CameraDefaultDistance = 2.5f;

        AvatarAnimation[] idleAnimations = new AvatarAnimation[presetanimationlength];
        CustomAvatarAnimation.CustomAvatarAnimationPlayer[] customAnimations =
            new CustomAvatarAnimation.CustomAvatarAnimationPlayer[5];

        public AvatarManager()
        {
            avatars = new List<Avatar>();
        }

        public void LoadContent(Microsoft.Xna.Framework.Content.ContentManager content)
        {
            // Guarded so the gameplay assets load only once; the custom animations below are read
            // from them.
            if (!Assets.HasLoadedGameplayAssets)
            {
                Assets.LoadGamePlayAssets(content);
            }

            idleAnimations[0] = new AvatarAnimation(AvatarAnimationPreset.FlexArmsR);
            idleAnimations[1] = new AvatarAnimation(AvatarAnimationPreset.GestureC);
            idleAnimations[2] = new AvatarAnimation(AvatarAnimationPreset.GestureNo);
            idleAnimations[3] = new AvatarAnimation(AvatarAnimationPreset.Idle2);
            idleAnimations[4] = new AvatarAnimation(AvatarAnimationPreset.CheerL);
            idleAnimations[5] = new AvatarAnimation(AvatarAnimationPreset.FlexC);
            idleAnimations[6] = new AvatarAnimation(AvatarAnimationPreset.CrossArms);
            idleAnimations[7] = new AvatarAnimation(AvatarAnimationPreset.GestureD);
            idleAnimations[presetanimationlength - 1] = new AvatarAnimation(AvatarAnimationPreset.Idle0);

            var animation = Assets.av_massage;
            // Each player is built from the name, length and keyframes of an animation loaded into
            // Assets.
            customAnimations[0] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(animation.Name,
                 animation.Length, animation.Keyframes);

            animation = Assets.av_faint;
            customAnimations[1] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(animation.Name,
                 animation.Length, animation.Keyframes);

            animation = Assets.av_laying;
            customAnimations[2] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(animation.Name,
                 animation.Length, animation.Keyframes);

            animation = Assets.av_sitting;
            customAnimations[4] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(animation.Name,
                 animation.Length, animation.Keyframes);

            projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45.0f), Assets.GraphicsDevice.Viewport.AspectRatio, 0.01f, 200.0f);
            world = Matrix.Identity;
        }


        public void AddAvatar(Avatar avatar, bool addToList)
        {
            // Set first so the avatar already has its manager when its LoadContent runs below.
            avatar.manager = this;
            // Passing false still gives the avatar animations and loaded content, but this
            // manager's Update, Draw and UnloadContent never reach it.
            if (addToList)
            {
                avatars.Add(avatar);
            }

            // CopyTo copies element references into the avatar's arrays, which must be at least as
            // long or it throws. Entries are still null if this manager's LoadContent has not run.
            this.idleAnimations.CopyTo(avatar.idleAnimations, 0);
            this.customAnimations.CopyTo(avatar.customAnimations, 0);
            avatar.LoadContent();
        }

        public void AddAvatar(Avatar avatar)
        {
            this.AddAvatar(avatar,true);
        }

        public void RemoveAvatar(Avatar avatar)
        {
            // Content is unloaded even when the avatar is not in the list; Remove then just
            // returns false.
            avatar.UnloadContent();
            avatars.Remove(avatar);
        }

        public void UnloadContent()
        {
            // Every listed avatar unloads before the list is emptied.
            for (int i = 0; i < avatars.Count; i++)
            {
                avatars[i].UnloadContent();
            }

            avatars.Clear();
        }

        public void Update(GameTime gameTime)
        {
            // The view is rebuilt before any avatar updates.
            UpdateCamera();

            for (int i = 0; i < avatars.Count; i++)
            {
                avatars[i].Update(gameTime);
            } 
        }

        private void UpdateCamera()
        {
            // Distance is held between 2 and 5 and the arc between the bounds below, and clamped
            // values are written back into the fields.
            if (cameraDistance > 5.0f)
            {
                cameraDistance = 5.0f;
            }
            else if (cameraDistance < 2.0f)
            {
                cameraDistance = 2.0f;
            }

            if (cameraArc > 0.2f * MathHelper.Pi)
            {
                cameraArc = 0.2f * MathHelper.Pi;
            }
            else if (cameraArc < -0.7853785f)
            {
                cameraArc = -0.7853785f;
            }

            // Starts at equal height and depth, tilts about X by the arc, then swings about Y by
            // the rotation. With arc 0, distance 2.5 and rotation pi, (0, 2.5, 2.5) becomes (0,
            // 2.5, -2.5) before the world offset is added.
            Vector3 cameraPosition = new Vector3(0, cameraDistance, cameraDistance);
            cameraPosition = Vector3.Transform(cameraPosition,
                Matrix.CreateRotationX(cameraArc));

            cameraPosition = Vector3.Transform(cameraPosition,
                Matrix.CreateRotationY(cameraRotation));

            cameraPosition += world.Translation;

            // Aims at a point 1.2 units above the world position, then shifts the whole view along
            // X by the safe area's center X times Sts.unitScale.
            view = Matrix.CreateLookAt(cameraPosition,
                world.Translation + new Vector3(0.0f, 1.2f, 0.0f), Vector3.Up)
                *
                Matrix.CreateTranslation(new Vector3(-Sts.ScreenBoundsSafe.Center.X *Sts.unitScale, 0, 0));
        }

        public void Draw(GameTime gameTime, params int[] indecies)
        {
            for (int i = 0; i < avatars.Count; i++)
            {
                // With no indices every avatar draws. Otherwise only matching list positions draw,
                // so Draw(gameTime, 0, 2) draws the first and third avatars, out-of-range indices
                // match nothing, and a repeated index draws that avatar twice.
                if (indecies.Length < 1)
                {
                    avatars[i].Draw(gameTime);
                }
                else
                {
                    for (int j = 0; j < indecies.Length; j++)
                    {
                        if (i == indecies[j])
                            avatars[i].Draw(gameTime);
                    }
                }
                
            } 
        }
    }
}
