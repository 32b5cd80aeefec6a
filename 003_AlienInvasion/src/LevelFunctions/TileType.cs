namespace AlienInvasion.LevelFunctions
{
    /// <summary>
    /// Kind of one 32x32 tile of the level's collision map.
    /// </summary>
    public enum TileType
    {
        Empty,
        Rectangle,
        Above,
        Slope0to32,
        Slope32to0
    }
}
