namespace AlraVex.MHSerializationChannel
{
    /// <summary>
    /// What led to the next tournament.
    /// </summary>
    public enum TournamentStartOrigin
    {
        Unknown,
        MainMenu,
        TournamentWin,
        TournamentCooldownAfterLoss,
        TournamentCooldown,
        AfterPractice,
        TournamentWithoutCooldown,
        GPGQuest
    }
}
