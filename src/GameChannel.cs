/*
 * Defines game-level event payloads nested in GameChannel: board-ready notices, start, stop, pause
 * and resume, the finished-game result, and several data-free signals. Most of them derive from
 * GameChannel and so carry channelName "GameChannel". The two board-ready events derive from
 * SolitaireChannel instead.
 */
using AlraVex;
using Jalbelio;
using Jalbelio.Events;
using MHIAP;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class GameChannel : GameEvent
{
    public string channelName = "GameChannel";

    #region BoardReady
    /// <summary>
    /// Both board-ready events carry the board model in a public field, which can be replaced after
    /// construction.
    /// </summary>
    public class BoardReadyAfterInitPlayer : SolitaireChannel
    {
        public SolitaireBoardModel board;
        public string functionName = "BoardReadyPreTest";
        public BoardReadyAfterInitPlayer(SolitaireBoardModel board)
        {
            this.board = board;
        }
    }

    public class BoardReadyTest : SolitaireChannel
    {
        public SolitaireBoardModel board;
        public string functionName = "BoardReadyTest";
        public BoardReadyTest(SolitaireBoardModel board)
        {
            this.board = board;
        }
    }
    #endregion

    #region StartStop
    public class StartGame : GameChannel
    {
        /// <summary>
        /// Bundles the player list with two IEventBus references. players can only be set here,
        /// while both buses are public fields that any holder can replace.
        /// </summary>
        public StartGame(List<Player> players, IEventBus boardBus, IEventBus endGameBus)
        {
            this.players = players;
            this.boardBus = boardBus;
            this.endGameBus = endGameBus;
        }

        public List<Player> players { get; private set; }
        public IEventBus boardBus;
        public IEventBus endGameBus;
        public string functionName = "StartGame";
    }

    /// <summary>
    /// BeforeStopGame and the other empty classes in this file carry no data; their type is the
    /// whole message.
    /// </summary>
    public class BeforeStopGame : GameChannel
    {

    }
    public class StopGame : GameChannel
    {
        public string functionName = "StopGame";
    }

    public class PauseGame : GameChannel
    {
        public IEndGameResult temporaryResult;
        public string functionName = "PauseGame";
        /// <summary>
        /// This constructor leaves temporaryResult null, so readers must allow for a pause that has
        /// no result.
        /// </summary>
        public PauseGame()
        {

        }

        public PauseGame(IEndGameResult result)
        {
            this.temporaryResult = result;
        }
    }

    public class ResumeGame : GameChannel
    {
        public string functionName = "ResumeGame";
    }
    #endregion

    #region Misc
    public class TheGameHasFinished : GameChannel
    {
        public TheGameHasFinished(IEndGameResult result)
        {
            gameResult = result;
        }

        public IEndGameResult gameResult { get; private set; }
    }

    public class RowResizerLaunch : GameChannel
    {

    }

    public class StartRibbonPlay : GameChannel
    {
    
     public StartRibbonPlay()
     {

     }
    }

    public class NewGameSinglePlayerPressed : GameChannel
    {
        /// <summary>
        /// isRedeal is fixed at construction.
        /// </summary>
        public NewGameSinglePlayerPressed(bool isRedeal)
        {
            this.isRedeal = isRedeal;
        }

        public bool isRedeal { get; private set; }
    }

    public class NewHighscoreScore : GameChannel
    {
    }

    public class NewHighscoreTime : GameChannel
    {
    }

    public class ClickOverlayNewGameContextMenu : GameChannel
    {
    }
    #endregion
}
