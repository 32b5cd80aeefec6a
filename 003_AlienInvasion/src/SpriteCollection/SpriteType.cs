namespace AlienInvasion.SpriteCollection
{
    /// <summary>
    /// Which sprite class a SpriteSpawn builds.
    /// </summary>
    public enum SpriteType
    {
        BaseAgent,
        StandingAgent,
        RunningAgent,
        BaseJetpack,
        EnemySpawner,
        EffectSprite
    }
}
