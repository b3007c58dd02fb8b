// Stands in for XNA 3.1 (Microsoft.Xna.Framework.Media); no part of the game. Silent: a song plays
// for its file's length on the game clock; videos show a blank picture.
using System;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Media
{
    /// <summary>
    /// XNA's MediaState also has Paused, and its MediaPlayer can pause and resume; here a song is
    /// only ever stopped or playing.
    /// </summary>
    public enum MediaState
    {
        Stopped,
        Playing
    }

    public sealed class Song
    {
        private TimeSpan duration;

        internal Song(TimeSpan duration)
        {
            this.duration = duration;
        }

        internal TimeSpan Duration { get { return duration; } }
    }

    public sealed class Video
    {
        internal Video()
        {
        }
    }

    public static class MediaPlayer
    {
        private static Song song;
        private static bool playing;
        private static TimeSpan startTime;
        private static bool isRepeating;
        private static float volume = 1f;

        internal static void ResetStandIn()
        {
            song = null;
            playing = false;
            startTime = TimeSpan.Zero;
            isRepeating = false;
            volume = 1f;
        }

        public static void Play(Song song)
        {
            if (song == null)
                throw new ArgumentNullException("song");
            MediaPlayer.song = song;
            playing = true;
            startTime = Game.Clock;
        }

        public static MediaState State
        {
            get
            {
                // A song that does not repeat stops at its end.
                if (playing && !isRepeating && Game.Clock >= startTime + song.Duration)
                    playing = false;
                return playing ? MediaState.Playing : MediaState.Stopped;
            }
        }

        public static bool IsRepeating
        {
            get { return isRepeating; }
            set { isRepeating = value; }
        }

        public static float Volume
        {
            get { return volume; }
            set { volume = value; }
        }
    }

    public sealed class VideoPlayer : IDisposable
    {
        private bool isDisposed;
        private Texture2D frame;
        /// <summary>
        /// Nothing in this stub sets Playing, so State stays Stopped, unlike XNA, where playing a
        /// video changes it.
        /// </summary>
        private MediaState state = MediaState.Stopped;

        public VideoPlayer()
        {
        }

        public MediaState State { get { return state; } }

        public bool IsDisposed { get { return isDisposed; } }

        /// <summary>The current frame: blank.</summary>
        public Texture2D GetTexture()
        {
            if (isDisposed)
                throw new ObjectDisposedException("VideoPlayer");
            if (frame == null)
                frame = new Texture2D(1, 1);
            return frame;
        }

        public void Stop()
        {
            if (isDisposed)
                throw new ObjectDisposedException("VideoPlayer");
            state = MediaState.Stopped;
        }

        public void Dispose()
        {
            isDisposed = true;
        }
    }
}
