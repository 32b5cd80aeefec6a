/*
 * Stores everything loaded for one named game resource (texture, source rectangles, draw offsets,
 * optional sprite sheet and animations) and looks resources up by name in a list. Each static
 * finder scans the list from the start and returns a field of the first entry whose name matches
 * exactly, so a later duplicate name is never reached. When no entry matches, the finders return
 * null, and FindOffsets sets both out values to null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using AlienInvasion.LevelFunctions;
using AlienInvasion.SpriteFunctions;

namespace AlienInvasion.FileTypes
{
    struct GameResource
    {
        public ResourceType resourceType;
        public Texture2D resourceTexture;
        public Rectangle[] resourceRectangles;
        public Vector2[] resourceOffsets;
        public SpriteSheet? resourceSpritesheet;
        public SpriteAnimationSequence[] resourceAnimations;
        public string resourceName;

        public GameResource(ResourceType resourceType, string resourceName, Texture2D resourceTexture,
            Rectangle[] resourceRectangles, Vector2[] resourceOffsets, SpriteSheet? resourceSpritesheet,
            SpriteAnimationSequence[] resourceAnimations)
        {
            this.resourceType = resourceType;
            this.resourceName = resourceName;
            this.resourceTexture = resourceTexture;
            this.resourceRectangles = resourceRectangles;
            this.resourceOffsets = resourceOffsets;
            this.resourceSpritesheet = resourceSpritesheet;
            this.resourceAnimations = resourceAnimations;
        }

        public static Texture2D FindTexture(List<GameResource> resourceList, string resourceName)
        {
            int i;

            // The loop has an empty body and only advances i, stopping at the first match or at
            // Count; with three entries and a match at index 1, i ends as 1, while no match leaves
            // i equal to Count.
            for (i = 0; i < resourceList.Count && resourceList[i].resourceName != resourceName; i++);

            if (i < resourceList.Count)
            {
                return resourceList[i].resourceTexture;
            }
            else return null;
        }

        public static SpriteAnimationSequence[] FindAnimations(List<GameResource> resourceList, string resourceName)
        {
            int i;

            for (i = 0; i < resourceList.Count && resourceList[i].resourceName != resourceName; i++) ;

            if (i < resourceList.Count)
            {
                return resourceList[i].resourceAnimations;
            }
            else return null;
        }

        /// <summary>
        /// Rectangles and draw offsets come back together from the same entry, so a caller gets
        /// either both arrays of one resource or two nulls.
        /// </summary>
        public static void FindOffsets(List<GameResource> resourceList, string resourceName, out Rectangle[] spriteOffsets, out Vector2[] drawOffsets)
        {
            int i;

            for (i = 0; i < resourceList.Count && resourceList[i].resourceName != resourceName; i++) ;

            if (i < resourceList.Count)
            {
                spriteOffsets = resourceList[i].resourceRectangles;
                drawOffsets = resourceList[i].resourceOffsets;
            }
            else { spriteOffsets = null; drawOffsets = null; }
        }

        /// <summary>
        /// Uses the same first-match scan as the other finders and returns null both when the name
        /// is missing and when the matching entry holds no sprite sheet.
        /// </summary>
        public static SpriteSheet? FindSpriteSheet(List<GameResource> resourceList, string resourceName)
        {
            int i; 

            for (i = 0; i < resourceList.Count && resourceList[i].resourceName != resourceName; i++) ;

            if (i < resourceList.Count)
            {
                return resourceList[i].resourceSpritesheet;
            }
            else return null;
        }
    }
}
