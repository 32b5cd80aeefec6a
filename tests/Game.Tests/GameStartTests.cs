/*
 * Writes a config.xml with music and effect volumes of 37 and 42 into the working directory,
 * constructs Game1 and checks its static volumes. The finally block restores the earlier file, or
 * deletes the new one, and sets both volumes back to 100 for later tests in the collection.
 */
using System.IO;
using AlienInvasion.GameCore;
using Xunit;

namespace Game.Tests
{
    [Collection("Game1")]
    public class GameStartTests
    {
        [Fact]
        public void ConstructorReadsConfigFromCurrentDirectory()
        {
            string saved = File.Exists("config.xml") ? File.ReadAllText("config.xml") : null;
            TeltaVan.Settings settings = new TeltaVan.Settings();
            settings.LoadSettings("missing.xml");
            settings.volumeBGM = 37;
            settings.volumeSFX = 42;
            settings.SaveSettings("config.xml");
            try
            {
                // Not disposed: MonoGame's Game.Dispose closes OpenAL for the whole process.
                new Game1();
                Assert.Equal(37, Game1.volumeBGM);
                Assert.Equal(42, Game1.volumeSFX);
            }
            finally
            {
                if (saved != null)
                    File.WriteAllText("config.xml", saved);
                else
                    File.Delete("config.xml");
                Game1.volumeBGM = 100;
                Game1.volumeSFX = 100;
            }
        }
    }
}
