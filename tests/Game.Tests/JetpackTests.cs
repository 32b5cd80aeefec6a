/*
 * Each test gets a fresh jetpack and a player with no input sources whose box is at (600, -200),
 * and drives them through Step. The XACT banks load from paths relative to the working directory,
 * and the sound bank goes into the static Game1.soundBankSFX; Dispose stops the jetpack's sounds,
 * clears that static and disposes the engine.
 */
using System;
using System.Collections.Generic;
using AlienInvasion;
using AlienInvasion.GameCore;
using AlienInvasion.PlayerFunctions;
using AlienInvasion.SpriteCollection;
using AlienInvasion.SpriteFunctions;
using InputFunctions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The flying enemy stepped as Level steps it: an update, then a collision test with each
    /// other sprite. Its cues come from the game's sound bank, so Game1.soundBankSFX is set.
    /// </summary>
    [Collection("Game1")]
    public class JetpackTests : IDisposable
    {
        private readonly AudioEngine audioEngine = new AudioEngine(@"Content\Sound\XACTAudio.xgs");
        /// <summary>
        /// The wave bank holds the wave data that the sound bank's cues play.
        /// </summary>
        private readonly WaveBank waveBank;
        private readonly Player player;
        private readonly BaseJetpack jetpack = new BaseJetpack(Vector2.Zero, Vector2.Zero, LuaDebug.jetpackEnemyHealth, null, null, 0);
        /// <summary>
        /// With the box at (80, 50), the first update activates the jetpack when the right edge
        /// -100 + width + 32 reaches 80 and the bottom edge -400 + height + 32 reaches 50, so the
        /// window must be at least 148 by 418.
        /// </summary>
        private readonly Vector2 cameraPos = new Vector2(-100, -400);
        private readonly Vector2 screen = new Vector2(Game1.windowWidth, Game1.windowHeight);

        public JetpackTests()
        {
            Game1.soundBankSFX = new SoundBank(audioEngine, @"Content\Sound\SFXSoundBank.xsb");
            waveBank = new WaveBank(audioEngine, @"Content\Sound\SoundEffects.xwb");
            player = new Player(new InputWrapper(new PlayerInput[0]), Vector2.Zero, Vector2.Zero, 100, null, null, null, 0);
            // Up and to the right of the jetpack's hit box, which starts at (80, 50).
            player.spriteHitBox.levelPos = new Vector2(600, -200);
        }

        public void Dispose()
        {
            jetpack.StopAllSounds();
            Game1.soundBankSFX = null;
            audioEngine.Dispose();
        }

        private void Step(int updates)
        {
            for (int i = 0; i < updates; i++)
            {
                jetpack.UpdateSprite(new GameTime(), new List<Sprite>(), cameraPos, screen);
                jetpack.CollisionTest(player);
            }
        }

        [Fact]
        public void FliesTowardThePlayerAgainstGravity()
        {
            Step(60);

            Assert.True(jetpack.spriteActivated);
            Assert.True(jetpack.spriteHitBox.levelPos.X > 80);
            // The player is to the right and above, and no gravity acts while flying, so the box
            // has moved right and up.
            Assert.True(jetpack.spriteHitBox.levelPos.Y < 50);
        }

        [Fact]
        public void ShotDownItScoresAndFalls()
        {
            Step(1);
            // The shot carries the player and the jetpack's full starting health, and is placed on
            // the jetpack's box so the collision test hits it.
            Projectile shot = new Projectile(Vector2.Zero, Vector2.Zero, null, null, player, LuaDebug.jetpackEnemyHealth, true, 0);
            shot.spriteHitBox.levelPos = jetpack.spriteHitBox.levelPos;

            jetpack.CollisionTest(shot);
            float hitHeight = jetpack.spriteHitBox.levelPos.Y;
            Step(10);

            Assert.True(jetpack.enemyDying);
            Assert.Equal(LuaDebug.agentScore, player.playerScore);
            Assert.True(jetpack.spriteHitBox.levelPos.Y > hitHeight);
        }
    }
}
