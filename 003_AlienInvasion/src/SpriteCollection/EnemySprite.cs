/*
 * Enemy sprite base: forwards every constructor argument unchanged to Sprite and adds a red tint
 * colour, a flash timer with a 0.1 default, a base speed of zero and a dying flag.
 */
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using AlienInvasion.SpriteFunctions;
using AlienInvasion.GameCore;
namespace AlienInvasion.SpriteCollection
{
    class EnemySprite : Sprite
    {
        protected int flashTimer;
        protected static double flashDefault = 0.1;
        protected Color tintColor = Color.Red;
        protected Vector2 baseSpeed = Vector2.Zero;
        public bool enemyDying;

        public EnemySprite(Vector2 spritePosition, Vector2 spriteSpeed, float spriteHealth, SpriteSheet? spriteSheet, SpriteAnimationSequence[] spriteAnimationSequences, int spritePriority) 
            : base(spritePosition, spriteSpeed, spriteHealth, spriteSheet, spriteAnimationSequences, spritePriority) { }
    }
}
