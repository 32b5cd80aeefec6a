/*
 * Pairs a level position with a list of sprites. The constructor creates a new empty list, while
 * default(PosType) leaves the list null.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using AlienInvasion.SpriteFunctions;
using System.Collections.Generic;

namespace AlienInvasion.LevelFunctions
{
    struct PosType
    {
        public Vector2 levelPos;
        public List<Sprite> spriteList;

        // Constructor
        public PosType(Vector2 levelPos)
        {
            this.levelPos = levelPos;

            this.spriteList = new List<Sprite>();
        }
    }
}
