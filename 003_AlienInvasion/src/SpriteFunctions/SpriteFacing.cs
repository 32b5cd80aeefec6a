namespace AlienInvasion.SpriteFunctions
{
    /// <summary>
    /// Direction a sprite or its shot faces.
    /// </summary>
    public enum SpriteFacing
    {
        Right,
        Left,
        Up,
        Down,
        UpRight,
        UpLeft,
        DownRight,
        DownLeft
    }
}
