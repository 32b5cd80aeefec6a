namespace AlienInvasion.PlayerFunctions
{
    /// <summary>
    /// What the player's body is doing; OnGround is the state a new player starts in.
    /// </summary>
    public enum PlayerState
    {
        OnGround,
        Running,
        Ducking,
        Jumping,
        Falling,
        Victory
    }
}
