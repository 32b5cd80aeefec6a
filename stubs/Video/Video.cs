// Stand-in for XNA's Microsoft.Xna.Framework.Media.Video, which MonoGame DesktopGL does not
// implement (it throws NotImplementedException). Compiled into the game, where it shadows
// MonoGame's type. It holds only the video's length; no frames are decoded.
using System;

namespace Microsoft.Xna.Framework.Media
{
    public sealed class Video
    {
        public TimeSpan Duration { get; private set; }

        internal Video(TimeSpan duration)
        {
            Duration = duration;
        }
    }
}

namespace Microsoft.Xna.Framework.Content
{
    /// <summary>
    /// Reads a Video from an .xnb whose type reader is named
    /// "Microsoft.Xna.Framework.Content.VideoReader, WELTEVIA": the asset's data is the
    /// duration in milliseconds as an Int32.
    /// </summary>
    internal class VideoReader : ContentTypeReader<Microsoft.Xna.Framework.Media.Video>
    {
        protected override Microsoft.Xna.Framework.Media.Video Read(ContentReader input, Microsoft.Xna.Framework.Media.Video existingInstance)
        {
            return new Microsoft.Xna.Framework.Media.Video(TimeSpan.FromMilliseconds(input.ReadInt32()));
        }
    }
}
