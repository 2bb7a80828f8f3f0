using AlraVex;
using Jalbelio.Events;

namespace Jalbelio.Framework.FTUE
{
    /// <summary>
    /// Keeps each FTUE's step and whether it has finished in the device prefs (the step is shown in
    /// the debug menu's FTUEStep row), and knows the FTUE games from the round's game and the
    /// statistics.
    /// </summary>
    public class FtueStorageDefaultMobile : IFtueStorage
    {
        Game game;
        StatsManager stats;

        public FtueStorageDefaultMobile()
        {
            EventBus.Instance.AddListener<StickyChannel.ProviderRequestAsync<Game>>(this, e => game = e.instance);
            EventBus.Instance.AddListener<StickyChannel.ProviderRequestAsync<StatsManager>>(this, e => stats = e.instance);
            PublishStep("main");
        }

        public bool HasFinished(string ftue)
        {
            return (bool)MHPlayerPrefs.GetPref(PrefType.BOOL, "ftue_finished_" + ftue, false);
        }

        public int GetStepFor(string ftue)
        {
            return (int)MHPlayerPrefs.GetPref(PrefType.INT, "ftue_step_" + ftue, 0);
        }

        public void Reset(string ftue)
        {
            MHPlayerPrefs.SetPref(PrefType.BOOL, "ftue_finished_" + ftue, false);
            MHPlayerPrefs.SetPref(PrefType.INT, "ftue_step_" + ftue, 0);
            PublishStep(ftue);
        }

        /// <summary>
        /// The FTUE went through its last step.
        /// </summary>
        public void Finish(string ftue, int lastStep)
        {
            MHPlayerPrefs.SetPref(PrefType.INT, "ftue_step_" + ftue, lastStep);
            MHPlayerPrefs.SetPref(PrefType.BOOL, "ftue_finished_" + ftue, true);
            PublishStep(ftue);
        }

        void PublishStep(string ftue)
        {
            EventBus.Instance.Publish(new DebugChannel.FTUEStep { value = GetStepFor(ftue) });
        }

        /// <summary>
        /// The tutorial's assets are needed while the main FTUE is not finished.
        /// </summary>
        public bool ShouldLoadFTUE()
        {
            return !HasFinished("main");
        }

        /// <summary>
        /// One of the first five games: a round's game under way (until its round closes) whose
        /// played-game count is 1 to 5; none in a build that keeps no statistics.
        /// </summary>
        public bool IsFTUEGame()
        {
            if (game == null || stats == null)
            {
                return false;
            }
            int playedGames = stats.GetNumPlayedGames();
            return playedGames >= 1 && playedGames <= 5;
        }

        /// <summary>
        /// The in-game button that reopens the tutorial shows during the FTUE games.
        /// </summary>
        public bool ShoudlShowFTUEButton()
        {
            return IsFTUEGame();
        }
    }
}
