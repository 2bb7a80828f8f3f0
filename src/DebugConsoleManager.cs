/*
 * Registers a set of named debug actions with the debug menu by publishing AddDebugFunction events
 * on the event bus at startup. In a build that is neither a debug build nor allowed in release, it
 * deactivates its own GameObject instead. AndroidJNIHelper.debug is set from the inspector flag
 * before that check, so the flag applies even when the object is then deactivated.
 */
using UnityEngine;
using Jalbelio.Base;
using Jalbelio.Events;
using Jalbelio.Navigation;
using AlraVex;

public class DebugConsoleManager : MHBehaviour {

  public Transform debugConsolePrefab;
  public bool EnableConsoleInRelease = false;
  public bool EnableConsoleInEditor = true;
  public bool AndroidJNIHelperDebug;

  private UserManager user;
  private TournamentManager tournament;
  private Jalbelio.SplitTests.SplitTestsManager split;

  private Jalbelio.Leaderboard.LeaderboardManager leaderboard;

  void Start() {
    AndroidJNIHelper.debug = AndroidJNIHelperDebug;
    base.Start();
    // A debug build always shows the console; a release build shows it only when
    // EnableConsoleInRelease is set.
    bool showConsole = Debug.isDebugBuild || this.EnableConsoleInRelease;
    if (!showConsole) {
      this.gameObject.SetActive(false);
      return;
    }

    // DebugMenuFunctionality stores each delegate under its name and rebuilds its buttons, so
    // publishing the same name again replaces the earlier action.
    eventBus.Publish(new DebugChannel.AddDebugFunction {
      name = "Reset RateUs flag",
      function = delegate {
        RateHelper.SetRateModalShown(false);
      }
    });
    eventBus.Publish(new DebugChannel.AddDebugFunction {
      name = "Open RateUs",
      function = delegate {
        eventBus.Publish (new Jalbelio.Navigation.NavigationChannel.Open (new AlraVex.MHNavigationChannel.RateUsScreen(Jalbelio.Navigation.Manager.ScreenType.Popup), true));
      }
    });
    eventBus.Publish(new DebugChannel.AddDebugFunction {
      name = "Show Sound Button",
      function = delegate {
        eventBus.Publish(new DebugChannel.ShowVolumeButton());
      }
    });
    
    eventBus.Publish(new DebugChannel.AddDebugFunction {
      name = "Send Debug Notification",
      function = delegate {
        // Published on the global EventBus instance rather than the inherited eventBus field.
        Jalbelio.Events.EventBus.Instance.Publish(new NotificationsChannel.ScheduleNotification(MHIAP.NotificationType.Debug));
      }
    });
    
    eventBus.Publish(new DebugChannel.AddDebugFunction {
      name = "orientation force",
      function = delegate {
        Screen.orientation = ScreenOrientation.Portrait;
      }
    });
    
  }

}
