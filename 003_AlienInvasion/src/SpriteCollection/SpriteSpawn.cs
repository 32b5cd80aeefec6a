/*
 * A value record of every argument needed to build a sprite, so a sprite can be described now and
 * created later; SpawnSprite picks the subclass from spriteType and returns a new instance on each
 * call.
 */
using Microsoft.Xna.Framework;
using AlienInvasion.SpriteFunctions;
using AlienInvasion.SpriteCollection;
using AlienInvasion.GameCore;

namespace AlienInvasion.SpriteCollection
{
    struct SpriteSpawn
    {
        public SpriteType spriteType;
        public Vector2 spritePosition;
        public Vector2 spriteSpeed;
        public float spriteHealth;
        public SpriteSheet? spriteSheet;
        public SpriteAnimationSequence[] spriteAnimationSequences;
        public int spritePriority;
        /// <summary>
        /// Used only when building an EffectSprite, together with addBlend and animationState;
        /// other types ignore these three, and EffectSprite ignores spriteHealth.
        /// </summary>
        public double targetActivationTime;
        public bool addBlend;
        public int animationState;

        /// <summary>
        /// This constructor takes health before speed, while the sprite constructors that
        /// SpawnSprite calls take speed before health, so positional arguments must follow this
        /// order.
        /// </summary>
        public SpriteSpawn(SpriteType spriteType, Vector2 spritePosition, float spriteHealth, Vector2 spriteSpeed, SpriteSheet? spriteSheet, SpriteAnimationSequence[] spriteAnimationSequences, int spritePriority, bool addBlend, int animationState, double targetActivationTime)
        {
            this.spriteType = spriteType;
            this.spritePosition = spritePosition;
            this.spriteSpeed = spriteSpeed;
            this.spriteHealth = spriteHealth;
            this.spriteSheet = spriteSheet;
            this.spriteAnimationSequences = spriteAnimationSequences;
            this.spritePriority = spritePriority;
            this.addBlend = addBlend;
            this.animationState = animationState;
            this.targetActivationTime = targetActivationTime;
        }

        public Sprite SpawnSprite()
        {
            switch (spriteType)
            {
                case SpriteType.BaseAgent:
                    return new BaseAgent(spritePosition, spriteSpeed, spriteHealth, spriteSheet, spriteAnimationSequences, spritePriority);
                case SpriteType.StandingAgent:
                    return new StandingAgent(spritePosition, spriteSpeed, spriteHealth, spriteSheet, spriteAnimationSequences, spritePriority);
                case SpriteType.RunningAgent:
                    return new RunningAgent(spritePosition, spriteSpeed, spriteHealth, spriteSheet, spriteAnimationSequences, spritePriority);
                case SpriteType.BaseJetpack:
                    return new BaseJetpack(spritePosition, spriteSpeed, spriteHealth, spriteSheet, spriteAnimationSequences, spritePriority);
                case SpriteType.EffectSprite:
                    return new EffectSprite(spritePosition, spriteSpeed, spriteSheet, spriteAnimationSequences, addBlend, animationState, spritePriority, targetActivationTime);
                case SpriteType.EnemySpawner:
                    return new EnemySpawner(spritePosition, spriteSpeed, spriteHealth, spriteSheet, spriteAnimationSequences, spritePriority);
                // A type with no case of its own builds a plain Sprite instead of failing.
                default:
                    return new Sprite(spritePosition, spriteSpeed, spriteHealth, spriteSheet, spriteAnimationSequences, spritePriority);
            }
        }
    }
}
