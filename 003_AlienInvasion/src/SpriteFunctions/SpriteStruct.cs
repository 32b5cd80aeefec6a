/*
 * Immutable data for sprite drawing and animation: a sheet pairs one texture with per-frame source
 * rectangles and draw offsets, a frame names a sheet index and a start time, and a sequence groups
 * frames with a total length and a loop point. The frame and sequence constructors replace
 * out-of-range values with zero.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using AlienInvasion.GameCore;

namespace AlienInvasion.SpriteFunctions
{
    public struct SpriteSheet
    {
        public readonly Texture2D spriteTextures;
        /// <summary>
        /// Indexed by frame number; EffectSprite reads a frame's width and height from here.
        /// </summary>
        public readonly Rectangle[] spriteOffsets;
        public readonly Vector2[] drawOffsets;

        public SpriteSheet(Texture2D spriteTextures, Rectangle[] spriteOffsets, Vector2[] drawOffsets)
        {
            this.spriteTextures = spriteTextures;
            this.spriteOffsets = spriteOffsets;
            this.drawOffsets = drawOffsets;
        }
    };

    public struct SpriteAnimationFrame
    {
        public readonly int animationFrame;
        public readonly double animationStart;

        public SpriteAnimationFrame(int animationFrame, double animationStart)
        {
            // Negative inputs become zero, so (-3, -0.5) gives frame 0 starting at 0.
            if (animationFrame >= 0)
                this.animationFrame = animationFrame;
            else
                this.animationFrame = 0;

            if (animationStart >= 0)
                this.animationStart = animationStart;
            else
                this.animationStart = 0;
        }
    };

    public struct SpriteAnimationSequence
    {
        public readonly double totalLength;
        public readonly int loopStart;
        public readonly SpriteAnimationFrame[] animationData;

        public SpriteAnimationSequence(double totalLength, int loopStart, SpriteAnimationFrame[] animationData)
        {
            if (totalLength >= 0)
                this.totalLength = totalLength;
            else
                this.totalLength = 0;

            // loopStart must index into animationData: with 4 frames, 5 becomes 0, and a null
            // array also gives 0 while animationData stays null.
            if (loopStart >= 0 && animationData != null && loopStart < animationData.Length)
                this.loopStart = loopStart;
            else
                this.loopStart = 0;

            this.animationData = animationData;
        }
    };
}
