/*
 * Turns clicks on the undo button into an UndoActionEvent on the board bus, and mirrors
 * UndoButtonChangeState in the button and its arrow sprite. Nothing happens until AttachToBoardBus
 * is called. That call finds the Button and the optional ArrowImage child, adds the listeners and
 * builds the throttled click callback. BeforeStopGame detaches everything again and drops the
 * callback, so later clicks do nothing.
 */
using UnityEngine;
using Jalbelio.Events;
using AlraVex;
using Jalbelio.Base;
using UnityEngine.EventSystems;

namespace UndoPowerUp
{
    public class UndoTouchInput : MHBehaviour,IPointerClickHandler
    {
        
        public Sprite undoActive;
        public Sprite undoInactive;

        UnityEngine.UI.Image ArrowImage;
        UnityEngine.UI.Button button;
        ThrottleCallback clickEvent;

        IEventBus boardBus;

        /// <summary>
        /// When false, the button never follows the state published by UndoManager and keeps
        /// whatever state it already has.
        /// </summary>
        public bool listenToStateChangedEvent = true;

        public void AttachToBoardBus(IEventBus bus)
        {
            this.boardBus = bus;

            button = this.gameObject.GetComponent<UnityEngine.UI.Button>();
            Transform arrowT = this.gameObject.transform.FindChild("ArrowImage");
            if(arrowT != null)
            {
                ArrowImage = arrowT.GetComponent<UnityEngine.UI.Image>();
            }
            

            AddListeners();

            clickEvent = new ThrottleCallback(delegate
            {
                this.Log("UndoTouch", "UndoActionEvent");
                boardBus.Publish(new BoardChannel.UndoActionEvent(true));
            }, "UndoTouchInput");

            // Clicks go through ThrottleCallback with a throttle time of 0.15.
            clickEvent.throttleTime = 0.15f;



            if (listenToStateChangedEvent)
            {
                // Starts disabled with the inactive sprite until an UndoButtonChangeState with
                // true arrives.
                AtChangedState(new BoardChannel.UndoButtonChangeState(false));
            }
        }

        void AddListeners()
        {
            if (listenToStateChangedEvent)
            {
                boardBus.AddListener<BoardChannel.UndoButtonChangeState>(this, AtChangedState);
            }

            EventBus.Instance.AddListener<GameChannel.BeforeStopGame>(this, AtBeforeStopGame);
        }

        public void AtBeforeStopGame(GameChannel.BeforeStopGame e)
        {
            try
            {
                // A null bus is only logged; the global listeners are still removed after it.
                if (boardBus == null)
                {
                    Debug.LogError("boardBus is null ");
                }
                else
                {
                    boardBus.RemoveAllListeners(this);
                }
                
                EventBus.Instance.RemoveAllListeners(this);
                boardBus = null;
                clickEvent = null;
            }
            catch (System.Exception err)
            {
                Debug.LogException(err);
            }
        }


        void AtChangedState(BoardChannel.UndoButtonChangeState e)
        {
            // The interactable state is always set, but the sprite is swapped only when the arrow
            // child was found.
            button.interactable = e.shouldBeActive;

            if (ArrowImage != null)
            {
                ArrowImage.sprite = e.shouldBeActive ? (this.undoActive) : (this.undoInactive);
            }
            
        }




        public void OnPointerClick(PointerEventData data)
        {   
            // clickEvent is null before AttachToBoardBus and after stop, so clicks at those times
            // are ignored.
            if (clickEvent != null)
            {
                clickEvent.Trigger();
            }            
            
        }
            

        
    }

}
