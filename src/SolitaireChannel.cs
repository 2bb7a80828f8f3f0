/*
 * Declares the event types published to connect Unity scene objects and board commands to the
 * solitaire models. Each nested type derives from SolitaireChannel and so carries channelName.
 * Most also add a functionName string naming the event alongside their payload.
 */
using UnityEngine;
using Jalbelio.Events;
using AlraVex;

public class SolitaireChannel:GameEvent
{
    public string channelName="SolitaireChannel";

    public class AttachedFoundation:SolitaireChannel
    {
        public GameObject view;
        public string functionName = "AttachedFoundation";
        public AttachedFoundation (GameObject view, string slotName)
        {
            this.view = view;
        }
    }

    public class AttachedTableau:SolitaireChannel
    {
        public GameObject view;
        public string functionName = "AttachedTableau";
        public AttachedTableau (GameObject view, string slotName)
        {
            this.view = view;
        }
    }


    public class AttachedDrawAndDiscard:SolitaireChannel
    {
        public GameObject view;
        public string functionName = "AttachedDrawAndDiscard";
        public AttachedDrawAndDiscard (GameObject view, string slotName)
        {
            this.view = view;
        }
    }

    public class AttachedMovingLayer:SolitaireChannel
    {
        public GameObject view;
        public string functionName = "AttachedMovingLayer";
        public AttachedMovingLayer (GameObject view, string slotName)
        {
            this.view = view;
        }
    }

    public class AttachedAvatarToPlayer : SolitaireChannel
    {
        public GameObject view;
        public string slotName;
        public string functionName = "AttachedAvatarToPlayer";

        /// <summary>
        /// Unlike the other Attached view events, this one stores slotName alongside the view.
        /// </summary>
        public AttachedAvatarToPlayer(GameObject view, string slotName)
        {
            this.view = view;
            this.slotName = slotName;
        }
    }

    public class AttachedNameViewToPlayer : SolitaireChannel
    {
        /// <summary>
        /// Carries the Player itself rather than a view, with the name of the text view to bind.
        /// </summary>
        public Player player;
        public string textViewName;
        public string functionName = "AttachedNameViewToPlayer";

        public AttachedNameViewToPlayer(Player player, string textViewName)
        {
            this.player = player;
            this.textViewName = textViewName;
        }
    }

    public class AttachedScoreViewToPlayer : SolitaireChannel
    {
        /// <summary>
        /// Identifies the player by board rather than by Player object.
        /// </summary>
        public SolitaireBoardModel board;
        public string textViewName;
        public string functionName = "AttatchedScoreViewToPlayer";

        public AttachedScoreViewToPlayer(SolitaireBoardModel board, string textViewName)
        {
            this.board = board;
            this.textViewName = textViewName;
        }
    }

    public class AttachedScoreProgressBarToPlayer : SolitaireChannel
    {
        /// <summary>
        /// Carries only the bus passed in.
        /// </summary>
        public IEventBus eventBus;
        public string functionName = "AttachedScoreProgressBarToPlayer";

        public AttachedScoreProgressBarToPlayer(IEventBus bus, string textViewName)
        {
            eventBus = bus;
        }
    }

    public class ConnectPowerUpToBoardBus<GameBoardInsertable>:SolitaireChannel
    {
        /// <summary>
        /// Each closed generic form, such as ConnectPowerUpToBoardBus&lt;X&gt; for a different X,
        /// is a distinct event type carrying the prefab instance.
        /// </summary>
        public GameObject prefabInstance;

        public ConnectPowerUpToBoardBus(
            GameObject prefabInstance
        )
        {
            this.prefabInstance = prefabInstance;
        }
    }

    //BOARD
    public class StartDeal : SolitaireChannel
    {
        /// <summary>
        /// StartDeal and InitSingleGame carry no payload beyond functionName and channelName; the
        /// event type itself is the signal.
        /// </summary>
        public string functionName = "StartDeal";

        public StartDeal()
        {
        }

    }

    public class InitSingleGame : SolitaireChannel
    {
        public string functionName = "InitSingleGame";

        public InitSingleGame()
        {
        }

    }

}
