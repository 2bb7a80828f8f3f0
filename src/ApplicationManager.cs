/*
 * Pauses and resumes the game as the app goes to and from the background, and keeps a tournament
 * cooldown in step with that. Event listeners track whether a round is in progress, whether the
 * player has won the tournament and whether a cooldown is showing. OnApplicationPause reads these
 * flags. During a round, going to the background publishes a cooldown start time and coming back
 * backdates it. Coming back after more than maxTimeToWaitInBg seconds away during a round also
 * stops the game and resets the navigation stack once the current transition ends.
 */
using System.Collections;
using System.Collections.Generic;
using Jalbelio.Events;
using Jalbelio.Base;
using Jalbelio.Currencies;
using Jalbelio.Navigation;
using AlraVex;
using UnityEngine;
using UnityEngine.Events;

public class ApplicationManager : MHBehaviour
{
    /* !Note. If the application reset timer is set too low, 
        * the player might not have time to complete 
        * (all) the required navigation triggers (.e,g purchase countines) in order 
        * to get to the navigation stack for which the timer is meant for,
        * before the next event in queue triggers the application reset cooldown timer, 
        * effectivelly giving the player an infinite grace period to do these
        * navigation triggers. 
        * Set according to QA feedback.
        */

    int timeAppWentToBg;

    /// <summary>
    /// Set from the provider event. It stays null if the provided instance is not a
    /// TournamentManager, and ResetCooldown then does nothing.
    /// </summary>
    AlraVex.TournamentManager tournamentManager;

    bool pauseWasSet;
    bool cooldownScreenOn;
    bool userWonTournament;
    bool attached;
    bool gameOn;

    /// <summary>
    /// 900 seconds (15 minutes). A resume more than this long after the pause, during a round,
    /// stops the game. ResetCooldown also backdates the cooldown start by this amount.
    /// </summary>
    int maxTimeToWaitInBg = 60 * 15;
    int testTimeToWaitInBg = 15;

    void WarningsClear()
    {
        if (testTimeToWaitInBg == 15)
        {

        }
    }

    void Start()
    {
        AttachListeners();
    }

    /// <summary>
    /// Called from both Start and OnApplicationPause, whichever comes first. The attached flag
    /// makes later calls return at once, so no listener is registered twice and base.Start runs
    /// only once.
    /// </summary>
    void AttachListeners()
    {
        if(attached)
        {
            return;
        }

        base.Start();

        EventBus.Instance.AddListener<StickyChannel.ProviderRequestAsync<AlraVex.BaseTournamentManager>>(
            this,
            delegate (StickyChannel.ProviderRequestAsync<AlraVex.BaseTournamentManager> e)
            {
                tournamentManager = e.instance as AlraVex.TournamentManager;
                if (tournamentManager != null)
                {
                    // A cooldown already running when the manager arrives counts as showing, so
                    // pause and resume leave it alone.
                    cooldownScreenOn = tournamentManager.GetCooldownSecondsRemained() > 0;
                    Log("At start cooldown is " + tournamentManager.GetCooldownSecondsRemained());
                }
            }
        );
        attached = true;
        MHSessionID.Get();
        EventBus.Instance.AddListener<TournamentChannel.CooldownStarted>(
            this,
            delegate (TournamentChannel.CooldownStarted ev)
            {
                // While a cooldown shows, pause and resume publish no cooldown start time. The
                // notification scheduled here is cancelled again by the CooldownFinished listener.
                cooldownScreenOn = true;
                EventBus.Instance.Publish(new NotificationsChannel.ScheduleNotification(MHIAP.NotificationType.CooldownCleared));
            }
        );
        EventBus.Instance.AddListener<TournamentChannel.CooldownFinished>(
            this,
            delegate (TournamentChannel.CooldownFinished ev)
            {
                cooldownScreenOn = false;
                EventBus.Instance.Publish(new NotificationsChannel.CancelNotification(MHIAP.NotificationType.CooldownCleared));
            }
        );

        EventBus.Instance.AddListener<NavigationChannelTournament.TournamentRoundStart>(
            this,
            delegate (NavigationChannelTournament.TournamentRoundStart ev)
            {
                // A new round clears the won flag, so a win from an earlier tournament no longer
                // blocks cooldown handling.
                gameOn = true;
                userWonTournament = false;
            }
        );
        EventBus.Instance.AddListener<NavigationChannelTournament.TournamentRoundEnd>(
            this,
            delegate (NavigationChannelTournament.TournamentRoundEnd ev)
            {
                if (ev.tournament != null)
                {
                    // Only a Won or Won4K result in a tournament whose finale has been played
                    // counts as a tournament win. gameOn is cleared whatever the result.
                    if (ev.gameResult.GetResult() == ResultType.Won || ev.gameResult.GetResult() == ResultType.Won4K)
                    {
                        if (ev.tournament.IsFinishedWithFinalePlayed())
                        {
                            userWonTournament = true;
                        }
                    }
                }
                gameOn = false;
            }
        );
    }


    public void OnApplicationPause(bool pauseStatus)
    {
        AttachListeners();
        if (pauseStatus)
        {
            pauseWasSet = true;
            EventBus.Instance.Publish(new GameChannel.PauseGame());
            timeAppWentToBg = DateTimeUtil.GetUnixTimestamp();
            Log("OnApplication Manager Pause ");
            if (!cooldownScreenOn && !userWonTournament && gameOn)
            {
                // this is needed here in case the app does not have enough time to awake again
                Log("OnApplication Manager Pause setting cooldown ");
                EventBus.Instance.Publish(new TournamentChannel.SetCooldownStartTime(DateTimeUtil.GetUnixTimestamp()));
            }
        }
        else
        {
            // A resume with no recorded pause is ignored. Otherwise timeAppWentToBg could still
            // hold its default 0, and the time away would far exceed maxTimeToWaitInBg.
            if (!pauseWasSet)
                return;

            Log("OnApplication Manager Resume ");
            pauseWasSet = false;

            EventBus.Instance.Publish(new GameChannel.ResumeGame());
            // Backdates the cooldown that was started at pause, under the same three conditions
            // checked at pause.
            if (!cooldownScreenOn && !userWonTournament && gameOn)
            {
                ResetCooldown();
            }
            // Example: paused at 1000 and resumed at 1901 gives 901 > 900, so the game is stopped.
            // Resumed at 1900 gives exactly 900, so it is not.
            if (DateTimeUtil.GetUnixTimestamp() - timeAppWentToBg > maxTimeToWaitInBg && gameOn)
            {
                // BeforeStopGame goes out ahead of StopGame. Then the cooldown is backdated and
                // the stack reset is started.
                EventBus.Instance.Publish(new GameChannel.BeforeStopGame());
                EventBus.Instance.Publish(new GameChannel.StopGame());
                Log("it was in background for more than 15 minutes");
                ResetCooldown();
                RestartNavigationStack();

            }
        }
    }

    /// <summary>
    /// Both round flags are cleared before the deferred reset, so later pause and resume calls
    /// treat the player as out of a round.
    /// </summary>
    void RestartNavigationStack()
    {
        gameOn = false;
        userWonTournament = false;
        ResetStackWithDelay();

    }

    void ResetCooldown()
    {
        if (tournamentManager == null)
        {
            return;
        }
        // Backdates the start by maxTimeToWaitInBg: a timestamp of 5000 sends 4100. It also
        // cancels the notification scheduled by the CooldownStarted listener.
        EventBus.Instance.Publish(new TournamentChannel.SetCooldownStartTime(DateTimeUtil.GetUnixTimestamp() - maxTimeToWaitInBg));
        EventBus.Instance.Publish(new NotificationsChannel.CancelNotification(MHIAP.NotificationType.CooldownCleared));
        Log("app manager : reset cooldown " + tournamentManager.GetCooldownSecondsRemained());
    }

    void ResetStackWithDelay()
    {
        StartCoroutine(ResetStackWithDelayCoroutine());
    }

    IEnumerator ResetStackWithDelayCoroutine()
    {
        // Yielding a plain value makes Unity resume the coroutine on the next frame, so the
        // listener is added one frame after the reset is requested.
        yield return true;

        //event wait until render is finished only when the NodeTransitions animation is end 
        EventBus.Instance.AddListener<StickyChannel.ProviderRequestAsync<NodeTransitionsViewModel>>(
            this,
            delegate (StickyChannel.ProviderRequestAsync<NodeTransitionsViewModel> e)
            {
                // ForceClear and the ResetStack event wait until the current node transition calls
                // back, not merely until the view model is provided.
                e.instance.AddCallbackToCurrentTransition(delegate ()
                {
                    e.instance.ForceClear();
                    EventBus.Instance.Publish(new NavigationChannel.ResetStack());
                });
            }
        );
    }
}
