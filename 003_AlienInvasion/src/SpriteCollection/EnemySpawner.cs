/*
 * Spawns enemies in waves. It borrows the graphics of enemy sprites already in the sprite list and
 * builds a fixed queue of spawns around its own position on its first update. It stays dormant
 * until its position enters the camera view. From then on it adds one queued enemy at a time to
 * the shared sprite list, but only while the number of live enemies stays below a cap and a short
 * delay has passed. The spawner marks itself killed once the queue is empty. Its settings are
 * per-instance fields that a subclass can change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using AlienInvasion.SpriteFunctions;

namespace AlienInvasion.SpriteCollection
{
    class EnemySpawner : EnemySprite
    {
        /// <summary>
        /// Pending spawns, consumed from the front; built once, on the first UpdateSprite call.
        /// </summary>
        protected List<SpriteSpawn> spriteSpawns;
        /// <summary>
        /// Set once the queue is built, so the scan for graphics and the queue construction run
        /// only once.
        /// </summary>
        protected bool listInitialized = false;
        /// <summary>
        /// Spawning pauses while the adjusted live-enemy count is at or above this value.
        /// </summary>
        protected int maxOnScreen = 2;
        /// <summary>
        /// Seconds of delay required before each spawn, measured with a fixed 1/60 step per update.
        /// </summary>
        protected double minimumWait = 0.2;
        /// <summary>
        /// Time accumulated toward minimumWait; it is reset after each spawn and whenever the enemy
        /// cap is reached.
        /// </summary>
        protected double waitElapsed = 0;

        public EnemySpawner(Vector2 spritePosition, Vector2 spriteSpeed, float spriteHealth, SpriteSheet? spriteSheet, SpriteAnimationSequence[] spriteAnimationSequences, int spritePriority)
            : base(spritePosition, spriteSpeed, spriteHealth, spriteSheet, spriteAnimationSequences, spritePriority)
        {
            // The spawner deals no touch damage and has no hit box, so the player can neither
            // touch it nor shoot it.
            touchDamage = 0;
            spriteHitBox = null;
            spriteSpeed = Vector2.Zero;
            spriteCollides = false;
        }

        /// <summary>
        /// Empties the given list by repeatedly moving a random remaining element into a new list.
        /// It then replaces the caller's variable with that new list through ref, so the old list
        /// object is left empty. An empty input gives an empty list.
        /// </summary>
        public void ShuffleList(ref List<SpriteSpawn> spriteSpawns)
        {
            List<SpriteSpawn> newSpriteSpawns = new List<SpriteSpawn>(spriteSpawns.Count);

            while (spriteSpawns.Count > 0)
            {
                // The upper bound of Next is exclusive, so the index is always a valid position in
                // the shrinking list.
                int index = Sprite.randomGenerator.Next(0, spriteSpawns.Count);
                newSpriteSpawns.Add(spriteSpawns[index]);
                spriteSpawns.RemoveAt(index);
            }

            spriteSpawns = newSpriteSpawns;
        }

        public override void UpdateSprite(GameTime gameTime, List<Sprite> spriteList, Vector2 cameraPos, Vector2 screenDimensions)
        {
            // The queue is built on the first update rather than in the constructor, because it
            // needs the sprite list and the screen size, which only UpdateSprite receives.
            if (!listInitialized)
            {
                SpriteSheet? basicEnemySpriteSheet = null;
                SpriteSheet? standingEnemySpriteSheet = null;
                SpriteSheet? jetpackEnemySpriteSheet = null;

                SpriteAnimationSequence[] basicEnemyAnimations = null;
                SpriteAnimationSequence[] standingEnemyAnimations = null;
                SpriteAnimationSequence[] jetpackEnemyAnimations = null;

                // The scan stops early only when all three sheets are found. If a type has no
                // sprite in the list, its sheet and animations stay null, and those null values
                // are passed into the spawns.
                for (int counter = 0; counter < spriteList.Count &&
                    !(basicEnemySpriteSheet.HasValue && standingEnemySpriteSheet.HasValue && jetpackEnemySpriteSheet.HasValue);
                    counter++)
                {
                    // The match is on the exact runtime type name, so subclasses of these types
                    // are not used as graphics sources.
                    if (spriteList[counter].GetType().Name == "BaseAgent")
                    {
                        // A source is read only while its graphics are still missing, so the first
                        // matching sprite of each type wins.
                        if (!basicEnemySpriteSheet.HasValue || basicEnemyAnimations == null )
                            spriteList[counter].GetSpriteGraphics(ref basicEnemySpriteSheet, ref basicEnemyAnimations); 
                    }
                    if (spriteList[counter].GetType().Name == "StandingAgent")
                    {
                        if (!standingEnemySpriteSheet.HasValue || standingEnemyAnimations == null)
                            spriteList[counter].GetSpriteGraphics(ref standingEnemySpriteSheet, ref standingEnemyAnimations);
                    }
                    if (spriteList[counter].GetType().Name == "BaseJetpack")
                    {
                        if (!jetpackEnemySpriteSheet.HasValue || jetpackEnemyAnimations == null)
                            spriteList[counter].GetSpriteGraphics(ref jetpackEnemySpriteSheet, ref jetpackEnemyAnimations);
                    }

                }
                // Offsets are relative to the spawner's position at build time. Entries with an X
                // offset of -screenDimensions.X minus a constant appear about a screen's width to
                // the left. Entries with -100 or -150 appear just left of the spawner. For a basic
                // agent, the far-left entries start with speed +150 and the near entries with
                // -150, so both move toward the space between. The order of the entries is the
                // spawn order.
                spriteSpawns = new List<SpriteSpawn>
                {
                    new SpriteSpawn(SpriteType.BaseAgent,   (this.spritePosition + new Vector2(-screenDimensions.X-127,  600)),  LuaDebug.enemyHealth,          new Vector2(150,0),    basicEnemySpriteSheet , basicEnemyAnimations , spritePriority, false, 0, 0),
                    new SpriteSpawn(SpriteType.BaseJetpack, (this.spritePosition + new Vector2(-screenDimensions.X-100,  160)),  LuaDebug.jetpackEnemyHealth,     Vector2.Zero,             jetpackEnemySpriteSheet,   jetpackEnemyAnimations,    spritePriority, false, 0, 0),
                    new SpriteSpawn(SpriteType.BaseAgent,   (this.spritePosition + new Vector2(-100,  600)),  LuaDebug.enemyHealth,          new Vector2(-150,0),    basicEnemySpriteSheet , basicEnemyAnimations , spritePriority, false, 0, 0),
                    new SpriteSpawn(SpriteType.StandingAgent, (this.spritePosition + new Vector2(-screenDimensions.X-50,  -150)),  LuaDebug.standingEnemyHealth,          Vector2.Zero,    standingEnemySpriteSheet , standingEnemyAnimations , spritePriority, false, 0, 0),
                    new SpriteSpawn(SpriteType.BaseJetpack, (this.spritePosition + new Vector2(-100,  160)),  LuaDebug.jetpackEnemyHealth,     Vector2.Zero,             jetpackEnemySpriteSheet,   jetpackEnemyAnimations,    spritePriority, false, 0, 0),
                    new SpriteSpawn(SpriteType.StandingAgent, (this.spritePosition + new Vector2(-150,  -150)),  LuaDebug.standingEnemyHealth,          Vector2.Zero,    standingEnemySpriteSheet , standingEnemyAnimations , spritePriority, false, 0, 0),
                    new SpriteSpawn(SpriteType.BaseJetpack, (this.spritePosition + new Vector2(-screenDimensions.X-100,  160)),  LuaDebug.jetpackEnemyHealth,     Vector2.Zero,             jetpackEnemySpriteSheet,   jetpackEnemyAnimations,    spritePriority, false, 0, 0),
                    new SpriteSpawn(SpriteType.BaseAgent,   (this.spritePosition + new Vector2(-100,  600)),  LuaDebug.enemyHealth,          new Vector2(-150,0),    basicEnemySpriteSheet , basicEnemyAnimations , spritePriority, false, 0, 0),
                    new SpriteSpawn(SpriteType.BaseJetpack, (this.spritePosition + new Vector2(-100,  160)),  LuaDebug.jetpackEnemyHealth,     Vector2.Zero,             jetpackEnemySpriteSheet,   jetpackEnemyAnimations,    spritePriority, false, 0, 0),
                    new SpriteSpawn(SpriteType.BaseAgent,   (this.spritePosition + new Vector2(-screenDimensions.X-127,  600)),  LuaDebug.enemyHealth,          new Vector2(150,0),    basicEnemySpriteSheet , basicEnemyAnimations , spritePriority, false, 0, 0),
                    new SpriteSpawn(SpriteType.StandingAgent, (this.spritePosition + new Vector2(-screenDimensions.X-50,  -150)),  LuaDebug.standingEnemyHealth,          Vector2.Zero,    standingEnemySpriteSheet , standingEnemyAnimations , spritePriority, false, 0, 0),
                    new SpriteSpawn(SpriteType.BaseJetpack, (this.spritePosition + new Vector2(-screenDimensions.X-100,  160)),  LuaDebug.jetpackEnemyHealth,     Vector2.Zero,             jetpackEnemySpriteSheet,   jetpackEnemyAnimations,    spritePriority, false, 0, 0),
                    new SpriteSpawn(SpriteType.BaseAgent,   (this.spritePosition + new Vector2(-screenDimensions.X-127,  600)),  LuaDebug.enemyHealth,          new Vector2(150,0),    basicEnemySpriteSheet , basicEnemyAnimations , spritePriority, false, 0, 0),
                    new SpriteSpawn(SpriteType.StandingAgent, (this.spritePosition + new Vector2(-screenDimensions.X-50,  -150)),  LuaDebug.standingEnemyHealth,          Vector2.Zero,    standingEnemySpriteSheet , standingEnemyAnimations , spritePriority, false, 0, 0),
                    new SpriteSpawn(SpriteType.BaseJetpack, (this.spritePosition + new Vector2(-100,  160)),  LuaDebug.jetpackEnemyHealth,     Vector2.Zero,             jetpackEnemySpriteSheet,   jetpackEnemyAnimations,    spritePriority, false, 0, 0),
                    new SpriteSpawn(SpriteType.BaseAgent,   (this.spritePosition + new Vector2(-100,  600)),  LuaDebug.enemyHealth,          new Vector2(-150,0),    basicEnemySpriteSheet , basicEnemyAnimations , spritePriority, false, 0, 0),
                    new SpriteSpawn(SpriteType.StandingAgent, (this.spritePosition + new Vector2(-150,  -150)),  LuaDebug.standingEnemyHealth,          Vector2.Zero,    standingEnemySpriteSheet , standingEnemyAnimations , spritePriority, false, 0, 0),
                    new SpriteSpawn(SpriteType.BaseJetpack, (this.spritePosition + new Vector2(-screenDimensions.X-100,  160)),  LuaDebug.jetpackEnemyHealth,     Vector2.Zero,             jetpackEnemySpriteSheet,   jetpackEnemyAnimations,    spritePriority, false, 0, 0),
                    new SpriteSpawn(SpriteType.BaseAgent,   (this.spritePosition + new Vector2(-screenDimensions.X-127,  600)),  LuaDebug.enemyHealth,          new Vector2(150,0),    basicEnemySpriteSheet , basicEnemyAnimations , spritePriority, false, 0, 0),
                    new SpriteSpawn(SpriteType.BaseAgent,   (this.spritePosition + new Vector2(-100,  600)),  LuaDebug.enemyHealth,          new Vector2(-150,0),    basicEnemySpriteSheet , basicEnemyAnimations , spritePriority, false, 0, 0),
                    new SpriteSpawn(SpriteType.StandingAgent, (this.spritePosition + new Vector2(-150,  -150)),  LuaDebug.standingEnemyHealth,          Vector2.Zero,    standingEnemySpriteSheet , standingEnemyAnimations , spritePriority, false, 0, 0),
                    new SpriteSpawn(SpriteType.BaseJetpack, (this.spritePosition + new Vector2(-100,  160)),  LuaDebug.jetpackEnemyHealth,     Vector2.Zero,             jetpackEnemySpriteSheet,   jetpackEnemyAnimations,    spritePriority, false, 0, 0),
                    new SpriteSpawn(SpriteType.BaseAgent,   (this.spritePosition + new Vector2(-screenDimensions.X-127,  600)),  LuaDebug.enemyHealth,          new Vector2(150,0),    basicEnemySpriteSheet , basicEnemyAnimations , spritePriority, false, 0, 0),
                    new SpriteSpawn(SpriteType.BaseJetpack, (this.spritePosition + new Vector2(-screenDimensions.X-100,  160)),  LuaDebug.jetpackEnemyHealth,     Vector2.Zero,             jetpackEnemySpriteSheet,   jetpackEnemyAnimations,    spritePriority, false, 0, 0),
                    new SpriteSpawn(SpriteType.BaseAgent,   (this.spritePosition + new Vector2(-100,  600)),  LuaDebug.enemyHealth,          new Vector2(-150,0),    basicEnemySpriteSheet , basicEnemyAnimations , spritePriority, false, 0, 0),
                    new SpriteSpawn(SpriteType.StandingAgent, (this.spritePosition + new Vector2(-screenDimensions.X-50,  -150)),  LuaDebug.standingEnemyHealth,          Vector2.Zero,    standingEnemySpriteSheet , standingEnemyAnimations , spritePriority, false, 0, 0),
                    new SpriteSpawn(SpriteType.BaseJetpack, (this.spritePosition + new Vector2(-100,  160)),  LuaDebug.jetpackEnemyHealth,     Vector2.Zero,             jetpackEnemySpriteSheet,   jetpackEnemyAnimations,    spritePriority, false, 0, 0),
                    new SpriteSpawn(SpriteType.StandingAgent, (this.spritePosition + new Vector2(-150,  -150)),  LuaDebug.standingEnemyHealth,          Vector2.Zero,    standingEnemySpriteSheet , standingEnemyAnimations , spritePriority, false, 0, 0),
                    new SpriteSpawn(SpriteType.BaseJetpack, (this.spritePosition + new Vector2(-screenDimensions.X-100,  160)),  LuaDebug.jetpackEnemyHealth,     Vector2.Zero,             jetpackEnemySpriteSheet,   jetpackEnemyAnimations,    spritePriority, false, 0, 0),
                    new SpriteSpawn(SpriteType.BaseAgent,   (this.spritePosition + new Vector2(-100,  600)),  LuaDebug.enemyHealth,          new Vector2(-150,0),    basicEnemySpriteSheet , basicEnemyAnimations , spritePriority, false, 0, 0),
                    new SpriteSpawn(SpriteType.BaseJetpack, (this.spritePosition + new Vector2(-100,  160)),  LuaDebug.jetpackEnemyHealth,     Vector2.Zero,             jetpackEnemySpriteSheet,   jetpackEnemyAnimations,    spritePriority, false, 0, 0),
                    new SpriteSpawn(SpriteType.BaseAgent,   (this.spritePosition + new Vector2(-screenDimensions.X-127,  600)),  LuaDebug.enemyHealth,          new Vector2(150,0),    basicEnemySpriteSheet , basicEnemyAnimations , spritePriority, false, 0, 0),
                    new SpriteSpawn(SpriteType.StandingAgent, (this.spritePosition + new Vector2(-screenDimensions.X-50,  -150)),  LuaDebug.standingEnemyHealth,          Vector2.Zero,    standingEnemySpriteSheet , standingEnemyAnimations , spritePriority, false, 0, 0),
                    new SpriteSpawn(SpriteType.BaseJetpack, (this.spritePosition + new Vector2(-screenDimensions.X-100,  160)),  LuaDebug.jetpackEnemyHealth,     Vector2.Zero,             jetpackEnemySpriteSheet,   jetpackEnemyAnimations,    spritePriority, false, 0, 0),
                    new SpriteSpawn(SpriteType.BaseAgent,   (this.spritePosition + new Vector2(-screenDimensions.X-127,  600)),  LuaDebug.enemyHealth,          new Vector2(150,0),    basicEnemySpriteSheet , basicEnemyAnimations , spritePriority, false, 0, 0),
                    new SpriteSpawn(SpriteType.StandingAgent, (this.spritePosition + new Vector2(-screenDimensions.X-50,  -150)),  LuaDebug.standingEnemyHealth,          Vector2.Zero,    standingEnemySpriteSheet , standingEnemyAnimations , spritePriority, false, 0, 0),
                    new SpriteSpawn(SpriteType.BaseJetpack, (this.spritePosition + new Vector2(-100,  160)),  LuaDebug.jetpackEnemyHealth,     Vector2.Zero,             jetpackEnemySpriteSheet,   jetpackEnemyAnimations,    spritePriority, false, 0, 0),
                    new SpriteSpawn(SpriteType.BaseAgent,   (this.spritePosition + new Vector2(-100,  600)),  LuaDebug.enemyHealth,          new Vector2(-150,0),    basicEnemySpriteSheet , basicEnemyAnimations , spritePriority, false, 0, 0),
                    new SpriteSpawn(SpriteType.StandingAgent, (this.spritePosition + new Vector2(-150,  -150)),  LuaDebug.standingEnemyHealth,          Vector2.Zero,    standingEnemySpriteSheet , standingEnemyAnimations , spritePriority, false, 0, 0),
                    new SpriteSpawn(SpriteType.BaseJetpack, (this.spritePosition + new Vector2(-screenDimensions.X-100,  160)),  LuaDebug.jetpackEnemyHealth,     Vector2.Zero,             jetpackEnemySpriteSheet,   jetpackEnemyAnimations,    spritePriority, false, 0, 0),
                    new SpriteSpawn(SpriteType.BaseAgent,   (this.spritePosition + new Vector2(-screenDimensions.X-127,  600)),  LuaDebug.enemyHealth,          new Vector2(150,0),    basicEnemySpriteSheet , basicEnemyAnimations , spritePriority, false, 0, 0),
                    new SpriteSpawn(SpriteType.BaseAgent,   (this.spritePosition + new Vector2(-100,  600)),  LuaDebug.enemyHealth,          new Vector2(-150,0),    basicEnemySpriteSheet , basicEnemyAnimations , spritePriority, false, 0, 0),
                    new SpriteSpawn(SpriteType.StandingAgent, (this.spritePosition + new Vector2(-150,  -150)),  LuaDebug.standingEnemyHealth,          Vector2.Zero,    standingEnemySpriteSheet , standingEnemyAnimations , spritePriority, false, 0, 0),
                    new SpriteSpawn(SpriteType.BaseJetpack, (this.spritePosition + new Vector2(-100,  160)),  LuaDebug.jetpackEnemyHealth,     Vector2.Zero,             jetpackEnemySpriteSheet,   jetpackEnemyAnimations,    spritePriority, false, 0, 0),

                };

                listInitialized = true;
            }

            // The spawner activates when its own position point lies inside the camera rectangle,
            // edges included. Nothing here clears the flag again, so once activated it keeps
            // spawning even off-screen.
            if (this.spritePosition.X >= cameraPos.X && this.spritePosition.X <= (cameraPos.X + screenDimensions.X) && this.spritePosition.Y >= cameraPos.Y && this.spritePosition.Y <= (cameraPos.Y + screenDimensions.Y))
            {
                spriteActivated = true;
            }

            if (spriteActivated)
            {
                // The count starts at -1, so one matching sprite is discounted. This spawner is
                // itself an EnemySprite and matches the test once it is activated, if it is in the
                // list and not dying. With maxOnScreen 2, the spawner plus two live enemies gives
                // 2, which blocks spawning; the spawner plus one enemy gives 1, which allows it.
                int numEnemies = -1;

                for (int counter = 0; counter < spriteList.Count; counter++)
                {
                    // Only activated enemies that are neither killed nor dying count toward the
                    // cap, so an enemy in its death state already frees a slot.
                    if ((spriteList[counter] is EnemySprite) && (spriteList[counter].spriteActivated) && (!spriteList[counter].spriteKilled) && !((EnemySprite)spriteList[counter]).enemyDying)
                        numEnemies++;
                }

                if (numEnemies >= maxOnScreen)
                {
                    // Reaching the cap resets the timer, so after enemies are cleared the full
                    // delay runs again before the next spawn.
                    waitElapsed = 0;
                }
                else if (waitElapsed < minimumWait)
                    waitElapsed += 1.0 / 60;
                else
                {
                    waitElapsed = 0;

                    int index = 0;
                    // The front of the queue is spawned, so entries come out in list order unless
                    // the list has been shuffled. The new sprite is added to the shared list and
                    // is counted from the next update on.
                    spriteList.Add(spriteSpawns[index].SpawnSprite());
                    spriteSpawns.RemoveAt(index);
                }

                // This check runs in the same update as the last spawn, so the spawner is killed
                // as soon as its queue runs out.
                if (spriteSpawns == null || spriteSpawns.Count <= 0)
                {
                    this.spriteKilled = true;
                }
            }


        }
    }
}
