// Stand-in for XNA 4.0's Microsoft.Xna.Framework (no build for .NET Framework is served):
// only the members that the launcher (002_CalleVo) and InputFunctions (004, net48) call.
namespace Microsoft.Xna.Framework
{
    public enum PlayerIndex
    {
        One,
        Two,
        Three,
        Four
    }

    public struct Vector2
    {
        public float X;
        public float Y;

        public Vector2(float x, float y)
        {
            X = x;
            Y = y;
        }
    }

    public static class MathHelper
    {
        public static float Clamp(float value, float min, float max)
        {
            return value < min ? min : (value > max ? max : value);
        }

        public static float Max(float value1, float value2)
        {
            return value1 > value2 ? value1 : value2;
        }
    }
}
