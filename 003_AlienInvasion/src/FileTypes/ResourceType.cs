namespace AlienInvasion.FileTypes
{
    /// <summary>
    /// Kind of data a GameResource holds.
    /// </summary>
    public enum ResourceType
    {
        Texture,
        Offsets,
        Spritesheet,
        Animations
    }
}
