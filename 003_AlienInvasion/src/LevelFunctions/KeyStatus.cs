namespace AlienInvasion.LevelFunctions
{
    /// <summary>
    /// Values of the input timers: a timer counts the updates a key has been held, so 1 is the
    /// first update of a press.
    /// </summary>
    static class KeyStatus
    {
        public const int JustPressed = 1;
    }
}
