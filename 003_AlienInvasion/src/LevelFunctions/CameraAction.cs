namespace AlienInvasion.LevelFunctions
{
    /// <summary>
    /// What one step of the level's camera script does.
    /// </summary>
    public enum CameraAction
    {
        ScrollCamera,
        WaitElapsed,
        WaitPlayer,
        WaitClear,
        StopMusic,
        PlayMusic,
        StopAmbience,
        PlayAmbience
    }
}
