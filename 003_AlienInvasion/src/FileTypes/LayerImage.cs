/*
 * Holds the settings for one level layer: the names of its texture and offsets resources, its
 * repeat mode, a start position and an automatic movement vector, all set once through the
 * constructor.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using AlienInvasion.LevelFunctions;

namespace AlienInvasion.FileTypes
{
    struct LayerImage
    {
        /// <summary>
        /// A resource name string rather than a loaded texture.
        /// </summary>
        public string layerTexture;
        /// <summary>
        /// The name of an offsets resource, looked up with GameResource.FindOffsets, not the offsets
        /// themselves.
        /// </summary>
        public string layerOffsets;
        public LevelLayer.LayerRepeat layerRepeat;
        public Vector2 layerStart;
        public Vector2 layerAutoMove;

        public LayerImage(string layerTexture, string layerOffsets, LevelLayer.LayerRepeat layerRepeat, Vector2 layerStart, Vector2 layerAutoMove)
        {
            this.layerTexture = layerTexture;
            this.layerOffsets = layerOffsets;
            this.layerRepeat = layerRepeat;
            this.layerStart = layerStart;
            this.layerAutoMove = layerAutoMove;
        }
    }
}
