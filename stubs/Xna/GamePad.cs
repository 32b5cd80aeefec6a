// Stand-in for XNA 4.0's GamePad (XInput) for the net48 launcher and InputFunctions: only the
// members they call. The host has no XInput device, so every port reports no pad connected.
namespace Microsoft.Xna.Framework.Input
{
    public enum ButtonState
    {
        Released,
        Pressed
    }

    public static class GamePad
    {
        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            return new GamePadState();
        }
    }

    /// <summary>A pad's state; the default value is a disconnected pad at rest.</summary>
    public struct GamePadState
    {
        public bool IsConnected { get; private set; }
        public GamePadButtons Buttons { get; private set; }
        public GamePadDPad DPad { get; private set; }
        public GamePadThumbSticks ThumbSticks { get; private set; }
        public GamePadTriggers Triggers { get; private set; }
    }

    public struct GamePadButtons
    {
        public ButtonState A { get; private set; }
        public ButtonState B { get; private set; }
        public ButtonState Back { get; private set; }
        public ButtonState BigButton { get; private set; }
        public ButtonState LeftShoulder { get; private set; }
        public ButtonState LeftStick { get; private set; }
        public ButtonState RightShoulder { get; private set; }
        public ButtonState RightStick { get; private set; }
        public ButtonState Start { get; private set; }
        public ButtonState X { get; private set; }
        public ButtonState Y { get; private set; }
    }

    public struct GamePadDPad
    {
        public ButtonState Up { get; private set; }
        public ButtonState Down { get; private set; }
        public ButtonState Left { get; private set; }
        public ButtonState Right { get; private set; }
    }

    public struct GamePadThumbSticks
    {
        public Vector2 Left { get; private set; }
        public Vector2 Right { get; private set; }
    }

    public struct GamePadTriggers
    {
        public float Left { get; private set; }
        public float Right { get; private set; }
    }
}
