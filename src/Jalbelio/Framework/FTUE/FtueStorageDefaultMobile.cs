using Jalbelio.Events;

namespace Jalbelio.Framework.FTUE
{
    /// <summary>
    /// Keeps each FTUE's step and whether it has finished in the device prefs; the step is shown in
    /// the debug menu's FTUEStep row.
    /// </summary>
    public class FtueStorageDefaultMobile : IFtueStorage
    {
        public FtueStorageDefaultMobile()
        {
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
        /// A game played while the main FTUE has not finished is one of the FTUE games.
        /// </summary>
        public bool IsFTUEGame()
        {
            return !HasFinished("main");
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
