/*
 * Base for game states: subclasses implement Update and Draw and set gameStateDone once finished.
 */
using InputFunctions;
using Microsoft.Xna.Framework;

namespace AlienInvasion.GameCore
{
    public abstract class GameStateClass
    {
        public bool gameStateDone;

        public abstract void Update(GameTime gameTime, InputWrapper playerInput);
        public abstract void Draw(GameTime gameTime, Vector2 screenDimensions);
    }
}
