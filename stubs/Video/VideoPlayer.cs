// Stand-in for XNA's Microsoft.Xna.Framework.Media.VideoPlayer, which MonoGame DesktopGL does
// not implement (it throws NotImplementedException). Compiled into the game, where it shadows
// MonoGame's type. It shows no frames: it reports Playing for the video's duration in real time,
// then Stopped.
using System;
using System.Diagnostics;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Media
{
    public sealed class VideoPlayer : IDisposable
    {
        private Video video;
        private readonly Stopwatch playTime = new Stopwatch();

        public float Volume { get; set; }

        public bool IsLooped { get; set; }

        public MediaState State
        {
            get
            {
                if (video != null && !IsLooped && playTime.Elapsed >= video.Duration)
                {
                    Stop();
                }
                return playTime.IsRunning ? MediaState.Playing : MediaState.Stopped;
            }
        }

        public void Play(Video video)
        {
            this.video = video;
            playTime.Restart();
        }

        public void Stop()
        {
            playTime.Reset();
        }

        /// <summary>
        /// Stops playback; there is no decoder to release.
        /// </summary>
        public void Dispose()
        {
            Stop();
        }

        /// <summary>
        /// No frames are decoded, so there is never a texture to show.
        /// </summary>
        public Texture2D GetTexture()
        {
            return null;
        }
    }
}
