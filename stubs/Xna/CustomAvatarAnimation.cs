// Stands in for the custom avatar animation library (CustomAvatarAnimation namespace); no part of the game.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Xml;
using Microsoft.Xna.Framework;

namespace CustomAvatarAnimation
{
    /// <summary>
    /// One bone's transform from a given time of the clip on.
    /// </summary>
    public class Keyframe
    {
        private int bone;
        private TimeSpan time;
        private Matrix transform;

        internal Keyframe(int bone, TimeSpan time, Matrix transform)
        {
            this.bone = bone;
            this.time = time;
            this.transform = transform;
        }

        internal int Bone { get { return bone; } }

        internal TimeSpan Time { get { return time; } }

        internal Matrix Transform { get { return transform; } }
    }

    public class CustomAvatarAnimationData
    {
        private string name;
        private TimeSpan length;
        private List<Keyframe> keyframes;

        internal CustomAvatarAnimationData(string name, TimeSpan length, List<Keyframe> keyframes)
        {
            this.name = name;
            this.length = length;
            this.keyframes = keyframes;
        }

        public string Name { get { return name; } }

        public TimeSpan Length { get { return length; } }

        public List<Keyframe> Keyframes { get { return keyframes; } }

        /// <summary>
        /// Reads a placeholder clip (ContentManager calls this for "name.xml"):
        /// &lt;Animation&gt;&lt;Name&gt;wave&lt;/Name&gt;&lt;Length&gt;2.5&lt;/Length&gt;&lt;/Animation&gt;,
        /// the length in seconds; placeholders carry no keyframes.
        /// </summary>
        internal static CustomAvatarAnimationData Read(string path)
        {
            XmlDocument document = new XmlDocument();
            document.Load(path);
            string name = document.SelectSingleNode("/Animation/Name").InnerText;
            double seconds = double.Parse(document.SelectSingleNode("/Animation/Length").InnerText, CultureInfo.InvariantCulture);
            return new CustomAvatarAnimationData(name, TimeSpan.FromSeconds(seconds), new List<Keyframe>());
        }
    }

    public class CustomAvatarAnimationPlayer
    {
        private const int BoneCount = 71;

        private TimeSpan length;
        private List<Keyframe> keyframes;
        private TimeSpan currentTime;
        private int currentKeyframe;
        private Matrix[] bones = new Matrix[BoneCount];
        private ReadOnlyCollection<Matrix> boneTransforms;

        public CustomAvatarAnimationPlayer(string name, TimeSpan length, List<Keyframe> keyframes)
        {
            this.length = length;
            this.keyframes = keyframes;
            boneTransforms = new ReadOnlyCollection<Matrix>(bones);
            Rewind();
        }

        public TimeSpan Length { get { return length; } }

        public ReadOnlyCollection<Matrix> BoneTransforms { get { return boneTransforms; } }

        public TimeSpan CurrentPosition
        {
            get { return currentTime; }
            set
            {
                Rewind();
                currentTime = value;
                ApplyKeyframes();
            }
        }

        /// <summary>
        /// Moves the clip on; past its end it wraps round when looping, else stops at the end.
        /// Each bone takes the transform of its latest keyframe at or before the new time.
        /// </summary>
        public void Update(TimeSpan elapsedAnimationTime, bool loop)
        {
            TimeSpan time = Microsoft.Xna.Framework.GamerServices.AvatarAnimation.Advance(currentTime + elapsedAnimationTime, length, loop);
            if (time < currentTime)
                Rewind();
            currentTime = time;
            ApplyKeyframes();
        }

        private void Rewind()
        {
            currentKeyframe = 0;
            for (int i = 0; i < bones.Length; i++)
                bones[i] = Matrix.Identity;
        }

        private void ApplyKeyframes()
        {
            while (currentKeyframe < keyframes.Count && keyframes[currentKeyframe].Time <= currentTime)
            {
                Keyframe keyframe = keyframes[currentKeyframe];
                bones[keyframe.Bone] = keyframe.Transform;
                currentKeyframe++;
            }
        }
    }
}
