/*
 * Drives the game through its UI with the StartTests helpers (Start, Tap, the screen path prefixes
 * and the heard list) and checks the FTUE through the events it publishes and the tracking hits
 * from TrackingTests.Hits. PlayRound writes the played-games pref before Start, keeping prefs, so
 * the FTUE rule reads that count when the round opens.
 */
using System.Collections.Generic;
using AlraVex;
using Jalbelio.Events;
using Jalbelio.Framework.FTUE;
using Jalbelio.Navigation;
using UnityEngine;
using UnityStandIn;
using Xunit;
using static StartTests;

/// <summary>
/// The FTUE games (the first five) as the default build plays them: the in-game tutorial button
/// and the tutorial over a game, then the rule of the FTUE games.
/// </summary>
public class FtueTests
{
    /// <summary>
    /// Path of the tutorial button inside a game modal; the tests append it to the round screen's
    /// path.
    /// </summary>
    const string Button = "FTUEInGameManager/ftue_button_slot/FtueButton";

    /// <summary>
    /// Starts a returning player with that many games behind on the round screen of that number
    /// in the settings, and plays its start ribbon.
    /// </summary>
    static void PlayRound(int playedGames, MainScreen round)
    {
        PlayerLoop.Reset();
        PastTheTutorial();
        // Written after PastTheTutorial and kept by Start(keepPrefs: true), so the round starts
        // with exactly this many games played.
        MHPlayerPrefs.SetPref(PrefType.INT, "ppKeyStatsPlayedGames", playedGames);
        Start(keepPrefs: true, firstScreen: (int)round);
        Tap(Modals + "GameStartScreen/CloseButton");
    }

    [Fact]
    public void InTheFirstGameTheTutorialButtonOpensTheTutorialOverTheGameWhoseEndWaitsForItAndTheButtonGoesWhenTheGameStops()
    {
        PlayRound(0, MainScreen.PracticeGame);
        List<string> told = new List<string>();
        EventBus.Instance.AddListener<FTUENavigationChannel.FtueOverGameOpened>(this, e => told.Add("opened"));
        EventBus.Instance.AddListener<FTUENavigationChannel.FtueOverGameFinished>(this, e => told.Add("finished"));
        EventBus.Instance.AddListener<FtueChannel.FtueStepUpdated>(this, e => told.Add("step"));
        string round = Screens + "PracticeGameScreen/Content/GameModalKlondike/";
        const string next = Modals + "FTUEScreenAfterFTUE/Content/FTUE/NextButton";

        // Opens the tutorial, moves one slide on, then wins through the debug menu.
        Tap(round + Button);
        Tap(next);
        Tap(DebugActions + "Win game 4K Button");
        // Three seconds after the win, the button is still there and no results screen has opened:
        // the game's end waits for the tutorial.
        PlayerLoop.Run(3f);
        Assert.NotNull(GameObject.Find(round + Button));
        Assert.Null(GameObject.Find(Modals + "GameResultsScreen"));
        // heard is cleared so the last check covers only what follows.
        heard.Clear();

        // Two more slides make three and close the tutorial; the button goes because the game has
        // stopped. Only the open and finish events are heard, and no step update.
        Tap(next);
        Tap(next);
        Assert.Null(GameObject.Find(next));
        Assert.Null(GameObject.Find(round + Button));
        Assert.Equal(new[] { "opened", "finished" }, told);
        Assert.Equal(new[] { "Ftue/Slide 1/First Game", "Ftue/Slide 2/First Game", "Ftue/Slide 3/First Game" }, TrackingTests.Hits().FindAll(h => h.StartsWith("Ftue/Slide")));
        // Once the tutorial has finished, the delayed results screen opens and the 4K win is
        // tracked.
        PlayerLoop.Run(3f);
        Assert.NotNull(GameObject.Find(Modals + "GameResultsScreen"));
        Assert.Contains("Ftue/Win 4k/First Game", TrackingTests.Hits());
        Assert.DoesNotContain("open FTUEScreen", heard);
    }

    [Fact]
    public void OnlyAGameUnderWayWithAPlayedGameCountOfOneToFiveIsAnFtueGameAndClearMagicOutsideOneThrowsNothing()
    {
        ToTheMainMenu();
        Tap(DebugActions + "reset FTUe Button");
        // On the main menu no FTUE game is under way: Clear magic still sets magic to 0, logs no
        // exception and sends no Ftue/Magic hit.
        string log = SoundTests.Logged(() => Tap(DebugActions + "Clear magic Button"));
        Assert.Equal(0, MHPlayerPrefs.GetPref(PrefType.INT, "ppKeyMagicQuantity", -1));
        Assert.DoesNotContain("Exception", log);
        Assert.DoesNotContain(TrackingTests.Hits(), h => h.StartsWith("Ftue/Magic"));

        // Counts of 0 and 4 played games are the first and fifth FTUE games; 5 is past them, so no
        // button appears and no Ftue/Play hit is sent.
        foreach ((int before, string label) in new[] { (0, "First Game"), (4, "Fifth Game"), (5, null) })
        {
            PlayRound(before, MainScreen.TournamentNoTree);
            string round = Screens + "TournamentRoundScreen/Content/GameModalKlondike/";
            Assert.Equal(label != null, GameObject.Find(round + Button) != null);
            Assert.Equal(label == null ? new string[0] : new[] { "Ftue/Play/" + label }, TrackingTests.Hits().FindAll(h => h.StartsWith("Ftue/Play")));
        }
    }
}
