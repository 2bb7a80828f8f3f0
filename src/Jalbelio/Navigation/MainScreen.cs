namespace Jalbelio.Navigation
{
    /// <summary>
    /// The screen ManagerStarter opens first; the setting Default_screen_to_start holds its number.
    /// </summary>
    public enum MainScreen
    {
        Tournament,
        ZeroMagicShopModal,
        TournamentCooldownModal,
        TournamentWinModal,
        FacebookExampleModal,
        GameResultsModal,
        TournamentNoTree,
        PracticeGame
    }
}
