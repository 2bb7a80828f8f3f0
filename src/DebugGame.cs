/*
 * Adds debug-panel commands that force match outcomes and control the opponent AI, active only in
 * debug builds. It records the players from StartGame and forgets them on TheGameHasFinished, and
 * each command reads those references at the moment it runs. The outcome commands adjust scores
 * and then publish BeforeStopGame, StopGame and TheGameHasFinished directly. They skip the
 * postponement, shop and delay steps that EndGameManager applies.
 */
using System.Collections.Generic;
using Jalbelio.Base;
using Jalbelio.Events;
                using Jalbelio.Currencies;
using UnityEngine;
using UnityEngine.Events;

public class DebugGame : MHBehaviour {

    private List<AlraVex.Player> currentGamePlayers;
    private AlraVex.Player localPlayer;
    private AlraVex.Player otherRandomPlayer;
    private bool fullTimeElapsed;

    private void Start()
    {
        // Outside debug builds neither base.Start nor AddDebug runs, so no listeners or panel
        // entries exist.
        if (!Debug.isDebugBuild) {
            return;
        }
        base.Start();
        AddDebug();
    }

    private void Update()
    {
        // The N key works only in debug builds, like the panel entries.
        if (Debug.isDebugBuild && Input.GetKeyUp(KeyCode.N))
        {
            EnableNewGameButton();
        }
    }

    protected  void AddDebug()
    {
        // The start and finish listeners keep the player references used by every command below
        // current.
        eventBus.AddListener<GameChannel.StartGame>(this, AtStartGame);
        eventBus.AddListener<GameChannel.StopGame>(this, AtStopGame);
        eventBus.AddListener<GameChannel.TheGameHasFinished>(this, AtTheGameHasFinished);
        eventBus.Publish(new DebugChannel.AddDebugFunction()
        {
            name = "End game",
            function = () => {
                // Ends the match with scores as they are, using the same three-event order as the
                // other outcome commands.
                eventBus.Publish(new GameChannel.BeforeStopGame());
                eventBus.Publish(new GameChannel.StopGame());
                eventBus.Publish(new GameChannel.TheGameHasFinished(new AlraVex.EndGameResult(currentGamePlayers,fullTimeElapsed)));
            }
        });

        eventBus.Publish(new DebugChannel.AddDebugFunction()
        {
            name = "Win game",
                function = () =>
                {
                    // The local score becomes one above the opponent's, e.g. 200 gives 201.
                    // Without an opponent, scores are left alone and the match still ends.
                    if (otherRandomPlayer != null){
                        localPlayer.gameData.SetPlayerScore(otherRandomPlayer.gameData.GetPlayerScore() + 1);
                    }
                    eventBus.Publish(new GameChannel.BeforeStopGame());
                    eventBus.Publish(new GameChannel.StopGame());
                    eventBus.Publish(new GameChannel.TheGameHasFinished(new AlraVex.EndGameResult(currentGamePlayers, fullTimeElapsed)));
            }
        });

        eventBus.Publish(new DebugChannel.AddDebugFunction()
        {
            name = "Win game 4K",
            function = () =>
            {
                                                // Published before the player check, so the currency
                                                // update happens even when no match is running.
                                                eventBus.Publish(new CurrenciesChannel.UpdateCurrencyQuantity<Currency.Magic>(52, CurrencyUpdateSource.Debug, null));

                                // Without a match running there is no local player to fill.
                                if (localPlayer == null)
                                {
                                    return;
                                }
                                localPlayer.managers.autoEndManager.Disable();
                // No end events are published here; any ending follows from the board's state
                // after FillFoundations.
                localPlayer.gameData.board.FillFoundations();

                if (localPlayer.managers.autoEndManager != null)
                {
                    localPlayer.managers.autoEndManager.Disable();
                }
            }
        });

        eventBus.Publish(new DebugChannel.AddDebugFunction()
        {
            name = "Lose game",
            function = () =>
            {
                if (otherRandomPlayer != null){
                    // One below the opponent's score, e.g. 200 gives 199.
                    localPlayer.gameData.SetPlayerScore(otherRandomPlayer.gameData.GetPlayerScore() - 1);
                }
                eventBus.Publish(new GameChannel.BeforeStopGame());
                eventBus.Publish(new GameChannel.StopGame());
                eventBus.Publish(new GameChannel.TheGameHasFinished(new AlraVex.EndGameResult(currentGamePlayers, fullTimeElapsed)));
            }
        });

        eventBus.Publish(new DebugChannel.AddDebugFunction()
        {
            name = "Lose game 4K",
            function = () =>
            {
                // With no opponent the score and the opponent's totals are left as they are.
                if (otherRandomPlayer != null){
                    localPlayer.gameData.SetPlayerScore(otherRandomPlayer.gameData.GetPlayerScore() - 1);

                    // CardsSent and CardsSentFirst are set to 52 and KingsBonus to
                    // PlayerScore.KINGS_BONUS before the result is built from current values.
                    otherRandomPlayer.gameData.CardsSent = 52;
                    otherRandomPlayer.gameData.CardsSentFirst = 52;
                    otherRandomPlayer.gameData.KingsBonus = AlraVex.PlayerScore.KINGS_BONUS;
                }

                eventBus.Publish(new GameChannel.BeforeStopGame());
                eventBus.Publish(new GameChannel.StopGame());
                eventBus.Publish(new GameChannel.TheGameHasFinished(new AlraVex.EndGameResult(currentGamePlayers, fullTimeElapsed)));
            }
        });

        eventBus.Publish(new DebugChannel.AddDebugFunction()
        {
            name = "Draw game",
            function = () =>
            {
                if (otherRandomPlayer != null){
                    // Equal scores, e.g. both 200.
                    localPlayer.gameData.SetPlayerScore(otherRandomPlayer.gameData.GetPlayerScore());
                }
                eventBus.Publish(new GameChannel.BeforeStopGame());
                eventBus.Publish(new GameChannel.StopGame());
                eventBus.Publish(new GameChannel.TheGameHasFinished(new AlraVex.EndGameResult(currentGamePlayers, fullTimeElapsed)));
            }
        });

        eventBus.Publish(new DebugChannel.AddDebugFunction()
        {
            name = "Stop AI",
            function = () =>
            {
                if (otherRandomPlayer != null)
                {
                    otherRandomPlayer.managers.playerAutoController.Stop();
                }
                // The entry removes itself after one use, even when no opponent exists.
                eventBus.Publish(new DebugChannel.RemoveDebugFunction() { name = "Stop AI" });
            }
        });

        eventBus.Publish(new DebugChannel.AddDebugFunction()
        {
            name = "Start AI",
            function = () =>
            {
                if (otherRandomPlayer != null)
                {
                    otherRandomPlayer.managers.playerAutoController.Start();
                }
                // Also removed after its first use.
                eventBus.Publish(new DebugChannel.RemoveDebugFunction() { name = "Start AI" });
            }
        });

        eventBus.Publish(new DebugChannel.AddDebugFunction()
        {
            name = "Stuck AI",
            function = () =>
            {
                if (otherRandomPlayer != null)
                {
                    // Nothing in this class sets shouldForceStop back to false.
                    otherRandomPlayer.managers.playerAutoController.shouldForceStop = true;
                }
            }
        });

        eventBus.Publish(new DebugChannel.AddDebugFunction()
        {
            name = "AI Win game 4K(send cards)",
            function = () =>
            {
                if (otherRandomPlayer != null)
                {
                    otherRandomPlayer.managers.playerAutoController.Stop();

                    otherRandomPlayer.gameData.board.FillFoundations();
                }
            }
        });

        eventBus.Publish(new DebugChannel.AddDebugFunction()
        {
            name = "Enable NewGame Button",
            function = () =>
            {
                EnableNewGameButton();
            }
        });

        eventBus.Publish(new DebugChannel.AddDebugFunction()
        {
            name = "Pause game",
            function = () =>
            {
                eventBus.Publish(new GameChannel.PauseGame());
            }
        });

        eventBus.Publish(new DebugChannel.AddDebugFunction()
        {
            name = "Resume game",
            function = () =>
            {
                eventBus.Publish(new GameChannel.ResumeGame());
            }
        });
    }

    /// <summary>
    /// Does nothing outside a match, when localPlayer is null.
    /// </summary>
    private void EnableNewGameButton()
    {
        if (localPlayer != null)
        {
            localPlayer.gameData.board.myBus.Publish(new BoardChannel.EnableNewGameButton());
        }
    }

    /// <summary>
    /// localPlayer is reset here but otherRandomPlayer is not. With several opponents, the last
    /// non-local player in list order is kept.
    /// </summary>
    private void AtStartGame(GameChannel.StartGame e){
        currentGamePlayers = e.players;
        localPlayer = null;
        foreach (var p in currentGamePlayers)
        {
            if (p.isLocalPlayer)
            {
                localPlayer = p;
                continue;
            }
            otherRandomPlayer = p;
        }
    }

    private void AtStopGame(GameChannel.StopGame e){

    }

    /// <summary>
    /// After this, commands that need a local player or opponent skip those steps until the next
    /// StartGame.
    /// </summary>
    private void AtTheGameHasFinished(GameChannel.TheGameHasFinished e){
        currentGamePlayers = null;
        localPlayer = null;
        otherRandomPlayer = null;
    }
}
