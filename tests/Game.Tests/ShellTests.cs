/*
 * Boots the full game and taps through its UI by hierarchy path, using StartTests' helpers: Start,
 * Tap, Text, PastTheTutorial, the Modals, Screens and DebugActions path prefixes, and the heard
 * list of navigation messages. The tests check the shell around play: the volume toggle and how
 * its setting persists, the rate-us modal and its node, cooldown notifications, the FacebookLogin
 * button, the debug menu, the version label and text lookup. Start(keepPrefs: true) restarts while
 * keeping the saved prefs, which is how persistence across starts is checked.
 */
using System.Collections.Generic;
using System.Linq;
using AlraVex;
using Jalbelio.Base;
using Jalbelio.Events;
using Jalbelio.Navigation;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;
using static StartTests;

/// <summary>
/// The app's shell in the booted game: volume button, rate-us, notifications, Facebook button,
/// debug menu, version label and texts.
/// </summary>
public class ShellTests
{
    /// <summary>
    /// Full paths as GameObject.Find takes them, so any change to the scene hierarchy breaks these
    /// tests.
    /// </summary>
    const string Volume = "RootScreenContainer/MainCanvasContainerOverlayDarken/slot_toggle_volume/VolumeToggleParent/Toggle";
    const string Tree = Modals + "TournamentTreeScreen/Content/TournamentTree/";
    const string RateUs = Modals + "RateUsScreen/Content/RateUs/Panel/";

    /// <summary>
    /// A player past the practice game starts a round from the main menu.
    /// </summary>
    static void ToARound()
    {
        PlayerLoop.Reset();
        MHPlayerPrefs.SetPref(PrefType.BOOL, "ppKeyPracticeGamePlayed", true);
        PastTheTutorial();
        Start(keepPrefs: true);
        Tap(Modals + "XPromoInterstitialScreen/CloseButton");
        Tap(Modals + "NaggingScreen/CloseButton");
        Tap(Screens + "MainMenuScreen/Content/MainMenuPrefab/PlayButton");
        Tap(Modals + "QuestsScreen/CloseButton");
        Tap(Tree + "playButton");
        Tap(Modals + "GameStartScreen/CloseButton");
    }

    [Fact]
    public void TheVolumeButtonStandsInItsSlotSoundIsOnAtFirstAndATapTurnsItOffTrackedAndKeptForTheNextStart()
    {
        Start();
        List<VolumeEventChannel.SoundButtonAction> tracked = new List<VolumeEventChannel.SoundButtonAction>();
        EventBus.Instance.AddListener<VolumeEventChannel.SoundButtonPressed>(this, e => tracked.Add(e.soundActionType));
        // Sound is on at the first start.
        Assert.Equal("Sound on", Text(Volume + "/Label"));

        Tap(Volume);
        Assert.Equal("Sound off", Text(Volume + "/Label"));
        Assert.False(Object.FindObjectOfType<SoundManager>().GetSoundEffectsSetting());
        Assert.Equal(new[] { VolumeEventChannel.SoundButtonAction.soundOff }, tracked);

        // The restart keeps the prefs, so the label still reads Sound off. The animator's last
        // state, ONtoOFF, shows the off state was applied again at start.
        Start(keepPrefs: true);
        Assert.Equal("Sound off", Text(Volume + "/Label"));
        Assert.Equal("ONtoOFF", GameObject.Find(Volume).GetComponent<Animator>().lastPlayedState);
    }

    [Fact]
    public void AfterATournamentWinTheRateUsModalOpensOnceAndItsYesesOpenTheStoreLink()
    {
        ToARound();
        // ToARound has already started round 1, so only rounds 2 and 3 tap play and close the
        // start modal. Every round is won through the debug action.
        for (int round = 1; round <= 3; round++)
        {
            if (round > 1)
            {
                Tap(Tree + "playButton");
                Tap(Modals + "GameStartScreen/CloseButton");
            }
            Tap(DebugActions + "Win game Button");
            Tap(Modals + "GameResultsScreen/Content/GameResults/continueButton");
        }
        // Six seconds of player loop let the tournament finish before the leaderboard modal is
        // closed and the rate-us modal is checked.
        PlayerLoop.Run(6f);
        Tap(Modals + "LeaderboardWinScreen/CloseButton");
        Assert.Equal("Do you like Versus Klondike?", Text(RateUs + "do_you_like_text"));
        // At first only the like question shows; the please-rate text is not in the scene until
        // the first yes.
        Assert.Null(GameObject.Find(RateUs + "please_rate_text"));

        Tap(RateUs + "yes_button");
        Assert.Null(GameObject.Find(RateUs + "do_you_like_image"));
        Assert.NotNull(GameObject.Find(RateUs + "please_rate_image"));
        Assert.Equal("Please rate Versus Klondike!", Text(RateUs + "please_rate_text"));
        // The second yes opens the store URL from the config, closes the modal, and navigation
        // goes back to the tournament tree.
        Tap(RateUs + "yes_button");
        Assert.Equal(ConfigManager.ConfigStore.GetFullStoreUrl(), PlayerLoop.OpenedUrls.Last());
        Assert.Null(GameObject.Find(Modals + "RateUsScreen"));
        Assert.Equal("open TournamentTreeScreen", heard.Last());

        // The after-win screen is reached again through ResetStack. No "open RateUsScreen" may
        // follow the last "close RateUsScreen" in heard, so the modal is shown only once.
        EventBus.Instance.Publish(new NavigationChannel.ResetStack(new MHNavigationChannel.AfterWinTournamentMetaScreen()));
        PlayerLoop.Run(1f);
        Assert.DoesNotContain("open RateUsScreen", heard.Skip(heard.LastIndexOf("close RateUsScreen")));
        Assert.Equal("open TournamentTreeScreen", heard.Last());
    }

    [Fact]
    public void TheRateUsModalIsForcedByItsArgumentOrBarredByItsModuleAndNoClosesIt()
    {
        Start();
        // The second argument of Open is true, which forces the modal open even though its node
        // would otherwise not be valid.
        EventBus.Instance.Publish(new NavigationChannel.Open(new MHNavigationChannel.RateUsScreen(Manager.ScreenType.Popup), true));
        PlayerLoop.Run(1f);
        Tap("RootScreenContainer/MainCanvasContainerOverlayDarken/RateUsScreen/Content/RateUs/Panel/no_button");
        Assert.Null(GameObject.Find("RootScreenContainer/MainCanvasContainerOverlayDarken/RateUsScreen"));

        RateUsNode node = new RateUsNode();
        // Once the modal has been shown, the node is valid only when true is passed. Clearing the
        // shown flag makes it valid with null, and disabling the bundle's RateUs module makes it
        // invalid again.
        Assert.False(node.IsValid(null));
        Assert.True(node.IsValid(true));
        RateHelper.SetRateModalShown(false);
        Assert.True(node.IsValid(null));
        LorroVelBundle.GetBuildBundle().GetLorroVel<RateUsScreenLorroVel>().enabled.value = false;
        Assert.False(node.IsValid(null));
    }

    [Fact]
    public void ACooldownSchedulesItsNotificationAndItsEndCancelsIt()
    {
        ToARound();
        // Losing a round starts the cooldown, which schedules notification 0 with the
        // tournament-ready text.
        Assert.Contains("[notifications] scheduled 0 Versus Klondike: Your next tournament is ready!",
            SoundTests.Logged(() => Tap(DebugActions + "Lose game Button")));

        // A cooldown start 900 seconds in the past cancels that same notification 0.
        Assert.Contains("[notifications] cancelled 0", SoundTests.Logged(() =>
            EventBus.Instance.Publish(new TournamentChannel.SetCooldownStartTime(DateTimeUtil.GetUnixTimestamp() - 900))));
    }

    [Fact]
    public void TheMainMenuShowsTheFacebookLoginButtonWhileNobodyIsSignedInItsPressIsTrackedAndTheLoginRefused()
    {
        // Reaching the main menu must log no "no prefab" message.
        Assert.DoesNotContain("no prefab", SoundTests.Logged(ToTheMainMenu));
        List<string> facebook = new List<string>();
        EventBus.Instance.AddListener<FacebookChannel.LoginFailed>(this, e => facebook.Add("refused"));
        string menu = Screens + "MainMenuScreen/Content/MainMenuPrefab/";
        // With nobody signed in, only the login button exists and the logout button is absent.
        Assert.Null(GameObject.Find(menu + "FacebookLogout"));

        // The press logs its tracking path. The login is refused, and the login button stays in
        // place.
        Assert.Contains("Settings / Login FB / Main menu", SoundTests.Logged(() => Tap(menu + "FacebookLogin")));
        Assert.Equal(new[] { "refused" }, facebook);
        Assert.NotNull(GameObject.Find(menu + "FacebookLogin"));
    }

    [Fact]
    public void TheDebugMenuListsItsActionsInOrderAndItsInfoRowsShowTheirValuesAsTheyChange()
    {
        Start();
        string[] actions = GameObject.Find(DebugActions).GetComponentsInChildren<Button>().Select(b => b.GetComponentInChildren<Text>().text).ToArray();
        Assert.Contains("Win game", actions);
        Assert.Contains("LDB +2", actions);
        // Ordering the list with the current culture's comparer must give back the same sequence,
        // so the menu already lists its actions in that order.
        Assert.Equal(actions.OrderBy(a => a, System.StringComparer.CurrentCulture), actions);
        string info = "DebugMenu/ScrollView/Content/InfoPanel/Text";
        // Each row is matched together with its trailing newline, so "MagicBalance = 5" cannot
        // match a line such as "MagicBalance = 50".
        Assert.Contains("PayingStatus = nonPayer\n", Text(info));
        foreach (string row in new[] { "MagicBalance = 5", "DailyCooldown = 0", "Lifetime = 0", "NumPlayedGames = 0", "FTUEStep = 0", "TournamentWins = 0", "TournamentsPlayed = 0" })
            Assert.Contains(row + "\n", Text(info));

        Tap(DebugActions + "Set paying status dolphin Button");
        Assert.Contains("PayingStatus = dolphin\n", Text(info));
        Tap(DebugActions + "Magic +10 Button");
        Assert.Contains("MagicBalance = 15\n", Text(info));

        ToARound();
        TournamentManager tm = null;
        // tm is read on the very next line, so the test relies on the sticky provider channel
        // answering this listener as it is added.
        EventBus.Instance.AddListener<StickyChannel.ProviderRequestAsync<BaseTournamentManager>>(this, e => tm = (TournamentManager)e.instance);
        Assert.Contains("ShuffleID = " + tm.GetRoundModel().GetShuffleModel().GetValue() + "\n", Text(info));
        Tap(DebugActions + "Lose game Button");
        // One lost round raises both the played-games count and the tournaments count from 0 to 1.
        Assert.Contains("NumPlayedGames = 1\n", Text(info));
        Assert.Contains("TournamentsPlayed = 1\n", Text(info));
    }

    [Fact]
    public void EachDebugConsoleActionDoesWhatItSays()
    {
        Start();
        Tap(DebugActions + "Open RateUs Button");
        Assert.NotNull(GameObject.Find("RootScreenContainer/MainCanvasContainerOverlayDarken/RateUsScreen"));
        Assert.True(RateHelper.WasRateModalShown());
        Tap(DebugActions + "Reset RateUs flag Button");
        Assert.False(RateHelper.WasRateModalShown());

        Tap(DebugActions + "Show Sound Button Button");
        Assert.Equal("VolumeSlideIN", GameObject.Find(Volume).transform.parent.GetComponent<Animator>().lastPlayedState);
        Assert.Contains("[notifications] scheduled 1 Versus Klondike: Debug notification",
            SoundTests.Logged(() => Tap(DebugActions + "Send Debug Notification Button")));
        // Set to Unknown first, so the Portrait value can only have come from the force action.
        Screen.orientation = ScreenOrientation.Unknown;
        Tap(DebugActions + "orientation force Button");
        Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);

        Tap(DebugActions + "reset FTUe Button");
        // The reset is checked through a new FtueStorageDefaultMobile rather than through any
        // instance the game holds.
        Assert.False(new Jalbelio.Framework.FTUE.FtueStorageDefaultMobile().HasFinished("main"));
    }

    [Fact]
    public void TheVersionLabelShowsTheVersionAndTheBundle()
    {
        Start();
        // EndsWith leaves whatever comes before the version on the label unchecked.
        Assert.EndsWith(ConfigManager.ConfigVersion.GetFullVersion() + " - LorroVelBundle:default", Text("RootScreenContainer/VersionNumber"));
    }

    [Fact]
    public void TextsComeFromTheStringsFileWithTheirValuesAndAKeyWithNoTextShowsTheKey()
    {
        // The round placeholder is filled from the dictionary. A key with no text comes back
        // unchanged, as the third line shows.
        Assert.Equal("Round 3", Language.Get("TOURNAMENT_ROUND", new Dictionary<string, string> { { "round", "3" } }));
        Assert.Equal("You", Language.Get("ANONYMOUS_PLAYER_NAME"));
        Assert.Equal("NO_SUCH_TEXT", Language.Get("NO_SUCH_TEXT"));
    }
}
