namespace AlienInvasion.GameCore
{
    /// <summary>
    /// Steps of the game flow that Game1 switches between. TeamLogos comes first because Game1's
    /// gameState is never set before its first Update.
    /// </summary>
    public enum GameState
    {
        TeamLogos,
        IntroCutscene,
        TitleScreen,
        LoadingLevel,
        InsideLevel,
        CountScore,
        EndingScreen,
        GameOverScreen,
        ExitGame,
        CreditsScreen,
        OptionsScreen
    }
}
