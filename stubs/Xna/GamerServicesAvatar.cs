// Stands in for XNA 3.1 (Microsoft.Xna.Framework.GamerServices avatars); no part of the game.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class AvatarDescription
    {
        /// <summary>
        /// The byte whose value sets the height.
        /// </summary>
        private const int HeightByte = 24;

        private static Random random = new Random();

        private byte[] description;

        public AvatarDescription(byte[] data)
        {
            if (data != null)
                description = (byte[])data.Clone();
        }

        public byte[] Description
        {
            get { return description == null ? null : (byte[])description.Clone(); }
        }

        public bool IsValid
        {
            get { return description != null && description.Length == SignedInGamer.DescriptionLength; }
        }

        /// <summary>
        /// Height in metres, 1.35 to 1.75, from one byte of the description.
        /// </summary>
        public float Height
        {
            get { return IsValid ? 1.35f + description[HeightByte] / 255f * 0.4f : 0f; }
        }

        public static AvatarDescription CreateRandom()
        {
            byte[] data = new byte[SignedInGamer.DescriptionLength];
            lock (random)
                random.NextBytes(data);
            return new AvatarDescription(data);
        }
    }

    /// <summary>
    /// The preset clips the game plays.
    /// </summary>
    public enum AvatarAnimationPreset
    {
        CheerL,
        CrossArms,
        FlexArmsR,
        FlexC,
        GestureC,
        GestureD,
        GestureNo,
        Idle0,
        Idle2,
    }

    public class AvatarAnimation
    {
        internal const int BoneCount = 71;

        private TimeSpan length;
        private TimeSpan currentPosition;
        private ReadOnlyCollection<Matrix> boneTransforms;

        public AvatarAnimation(AvatarAnimationPreset animationPreset)
        {
            switch (animationPreset)
            {
                case AvatarAnimationPreset.CheerL: length = TimeSpan.FromSeconds(2.5); break;
                case AvatarAnimationPreset.CrossArms: length = TimeSpan.FromSeconds(4); break;
                case AvatarAnimationPreset.FlexArmsR: length = TimeSpan.FromSeconds(3); break;
                case AvatarAnimationPreset.FlexC: length = TimeSpan.FromSeconds(3); break;
                case AvatarAnimationPreset.GestureC: length = TimeSpan.FromSeconds(2); break;
                case AvatarAnimationPreset.GestureD: length = TimeSpan.FromSeconds(2); break;
                case AvatarAnimationPreset.GestureNo: length = TimeSpan.FromSeconds(1.5); break;
                case AvatarAnimationPreset.Idle0: length = TimeSpan.FromSeconds(6); break;
                case AvatarAnimationPreset.Idle2: length = TimeSpan.FromSeconds(6); break;
            }

            // The stand-in has no skeleton data: every bone keeps its bind pose.
            Matrix[] bones = new Matrix[BoneCount];
            for (int i = 0; i < bones.Length; i++)
                bones[i] = Matrix.Identity;
            boneTransforms = new ReadOnlyCollection<Matrix>(bones);
        }

        public TimeSpan CurrentPosition
        {
            get { return currentPosition; }
            set { currentPosition = value; }
        }

        public ReadOnlyCollection<Matrix> BoneTransforms { get { return boneTransforms; } }

        /// <summary>
        /// Moves the clip on; past its end it wraps round when looping, else stops at the end.
        /// </summary>
        public void Update(TimeSpan elapsedAnimationTime, bool loop)
        {
            currentPosition = Advance(currentPosition + elapsedAnimationTime, length, loop);
        }

        /// <summary>
        /// A clip time past the end, wrapped round when looping, else held at the end; the custom
        /// animation player moves its clips the same way.
        /// </summary>
        internal static TimeSpan Advance(TimeSpan time, TimeSpan length, bool loop)
        {
            if (time >= length)
            {
                if (loop && length > TimeSpan.Zero)
                    return TimeSpan.FromTicks(time.Ticks % length.Ticks);
                return length;
            }
            return time;
        }
    }

    /// <summary>
    /// The game sets the face parts by number (eyes and mouth 0 to 13, brows 0 to 4), so the
    /// stand-in names none of them.
    /// </summary>
    public enum AvatarEye
    {
    }

    public enum AvatarEyebrow
    {
    }

    public enum AvatarMouth
    {
    }

    public struct AvatarExpression
    {
        private AvatarEye leftEye;
        private AvatarEye rightEye;
        private AvatarEyebrow leftEyebrow;
        private AvatarEyebrow rightEyebrow;
        private AvatarMouth mouth;

        public AvatarEye LeftEye
        {
            get { return leftEye; }
            set { leftEye = value; }
        }

        public AvatarEye RightEye
        {
            get { return rightEye; }
            set { rightEye = value; }
        }

        public AvatarEyebrow LeftEyebrow
        {
            get { return leftEyebrow; }
            set { leftEyebrow = value; }
        }

        public AvatarEyebrow RightEyebrow
        {
            get { return rightEyebrow; }
            set { rightEyebrow = value; }
        }

        public AvatarMouth Mouth
        {
            get { return mouth; }
            set { mouth = value; }
        }
    }

    /// <summary>
    /// Keeps its camera and light settings and draws nothing: the stand-in has no window.
    /// </summary>
    public class AvatarRenderer : IDisposable
    {
        private Matrix projection = Matrix.Identity;
        private Matrix view = Matrix.Identity;
        private Matrix world = Matrix.Identity;
        private Vector3 lightDirection;
        private bool isDisposed;

        public AvatarRenderer(AvatarDescription avatarDescription)
        {
        }

        public Matrix Projection
        {
            get { return projection; }
            set { projection = value; }
        }

        public Matrix View
        {
            get { return view; }
            set { view = value; }
        }

        public Matrix World
        {
            get { return world; }
            set { world = value; }
        }

        public Vector3 LightDirection
        {
            get { return lightDirection; }
            set { lightDirection = value; }
        }

        // An avatar stands on the text screen by its face: eyes, eyebrows and mouth.
        public void Draw(IList<Matrix> bones, AvatarExpression expression)
        {
            if (isDisposed)
                throw new ObjectDisposedException("AvatarRenderer");
            Microsoft.Xna.Framework.Graphics.GraphicsDevice.Current.RecordString(string.Format("<avatar eyes {0} {1} brows {2} {3} mouth {4}>",
                (int)expression.LeftEye, (int)expression.RightEye, (int)expression.LeftEyebrow, (int)expression.RightEyebrow, (int)expression.Mouth), Microsoft.Xna.Framework.Graphics.Color.White);
        }

        public void Dispose()
        {
            isDisposed = true;
        }
    }
}
