namespace AlienInvasion.PlayerFunctions
{
    /// <summary>
    /// Direction the player aims; Straight is the aim a new player starts with.
    /// </summary>
    public enum PlayerAim
    {
        Straight,
        StraightUp,
        StraightDown,
        Up,
        Down
    }
}
