// Stands in for XNA 3.1 (Microsoft.Xna.Framework.Audio); no part of the game. Silent: a sound
// plays for its file's length on the game clock.
using System;

namespace Microsoft.Xna.Framework.Audio
{
    /// <summary>
    /// Unlike XNA's SoundState, this stub has no Paused value.
    /// </summary>
    public enum SoundState
    {
        Playing,
        Stopped
    }

    public sealed class SoundEffect : IDisposable
    {
        private static float masterVolume = 1f;
        private TimeSpan duration;
        private bool isDisposed;

        internal SoundEffect(TimeSpan duration)
        {
            this.duration = duration;
        }

        public static float MasterVolume
        {
            get { return masterVolume; }
            set { masterVolume = value; }
        }

        internal TimeSpan Duration { get { return duration; } }

        internal static void ResetStandIn()
        {
            masterVolume = 1f;
        }

        public bool Play()
        {
            return Play(1f, 0f, 0f);
        }

        /// <summary>
        /// This stub ignores volume, pitch and pan, plays nothing and just returns true, unlike
        /// XNA, which plays the sound with those settings.
        /// </summary>
        public bool Play(float volume, float pitch, float pan)
        {
            if (isDisposed)
                throw new ObjectDisposedException("SoundEffect");
            return true;
        }

        public SoundEffectInstance CreateInstance()
        {
            if (isDisposed)
                throw new ObjectDisposedException("SoundEffect");
            return new SoundEffectInstance(this);
        }

        public void Dispose()
        {
            isDisposed = true;
        }
    }

    public sealed class SoundEffectInstance
    {
        private SoundEffect effect;
        private bool playing;
        private TimeSpan startTime;

        internal SoundEffectInstance(SoundEffect effect)
        {
            this.effect = effect;
        }

        public SoundState State
        {
            get
            {
                if (playing && Game.Clock >= startTime + effect.Duration)
                    playing = false;
                return playing ? SoundState.Playing : SoundState.Stopped;
            }
        }

        public void Play()
        {
            if (State == SoundState.Playing)
                return;
            playing = true;
            startTime = Game.Clock;
        }

        public void Stop()
        {
            playing = false;
        }

        public void Dispose()
        {
            playing = false;
        }
    }
}
