using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Tests that create Game1 or a GraphicsDevice, or set Game1's statics, share this collection
    /// so they never run at the same time.
    /// </summary>
    [CollectionDefinition("Game1", DisableParallelization = true)]
    public class Game1Collection
    {
    }
}
