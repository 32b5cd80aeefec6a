namespace AlienInvasion.GameCore
{
    /// <summary>
    /// Index of each object's animations in Game1.gameAnimations and its sheet in Game1.spriteSheets.
    /// </summary>
    public enum ObjectAnimations
    {
        Player
    }
}
