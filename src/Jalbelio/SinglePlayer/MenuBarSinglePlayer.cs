/*
 * Runs the single-player menu bar: it attaches the new-game, replay, volume, timer and score
 * prefabs into slots, manages the new-game context menu, and switches its buttons between enabled
 * and disabled as the game's state changes. Start records each button label's original color,
 * wires the click handlers and listens on the global bus. Init then listens on the board bus for
 * the undo and auto-win power-ups and publishes slot-attach requests whose callbacks store
 * references. The buttons start disabled and are enabled on StartGame; they are disabled again on
 * AutoWin, TheGameHasFinished or a DisableAllButtons event. MenuBarChannel carries the events
 * other code uses to drive this bar.
 */
using Jalbelio.Base;
using System.Collections.Generic;
using Jalbelio.Events;
using AlraVex;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using System;
using Jalbelio.Navigation;

namespace Jalbelio.SinglePlayer
{
    /// <summary>
    /// Base for the menu bar's events; the nested classes are the messages themselves and carry no
    /// payload.
    /// </summary>
    public class MenuBarChannel : GameEvent
    {
        public string channelName = "GameChannel";

        public class OpenNewGameContextMenu : MenuBarChannel { }
        public class EnableAllButtons : MenuBarChannel { }
        public class DisableAllButtons : MenuBarChannel { }
    }

    public class MenuBarSinglePlayer : MHBehaviour
    {
        /// <summary>
        /// Kept so that OnDestroy can also remove this object's listeners from the board bus.
        /// </summary>
        IEventBus boardBus;
        public Image backgroundImage;
        public Button backgroundImageClickHandler;

        public Button newGameContextMenuToggle; //NEW GAME
        public GameObject contextMenuContainer; //context menu

        public Button settingsMenuButton; //settings button
        public Color disableButtonTextColor; //color to disable button

        public GameObject boardTimerLabel;
        public GameObject boardScoreLabel;

        protected Button undoButton;

        /// <summary>
        /// Set to false on TheGameHasFinished; nothing in this class sets it back to true.
        /// </summary>
        public bool gameIsRunning = true;
        /// <summary>
        /// Maps each button label to its color from before any disabling, so EnableButton can
        /// restore it. A label missing from this map keeps the disabled color when its button is
        /// enabled again. Dictionary.Add throws on a second entry for the same label.
        /// </summary>
        Dictionary<Text, Color> initialTextColors = new Dictionary<Text, Color>();

        protected GameObject boardTimer; //timer slot
        protected GameObject boardScore; //score slot

        protected GameObject autoWinButton; //auto win button object
        protected bool autoWinButtonActive; //whether the auto win button was active before opening the context menu

        //START BEGINS WITH ACTIONS:
        void Start()
        {
            base.Start();
            AddToggleCallbacks();

            // The colors are captured before the DisableButton calls below overwrite them with
            // disableButtonTextColor.
            initialTextColors.Add(newGameContextMenuToggle.GetComponentInChildren<Text>(), newGameContextMenuToggle.GetComponentInChildren<Text>().color);
            initialTextColors.Add(settingsMenuButton.GetComponentInChildren<Text>(), settingsMenuButton.GetComponentInChildren<Text>().color);

            // Both buttons stay disabled until a StartGame event runs EnableAllButtons.
            DisableButton(this.newGameContextMenuToggle);
            DisableButton(this.settingsMenuButton);

            this.eventBus.AddListener<MenuBarChannel.OpenNewGameContextMenu>(this, AtOpenNewGameContextMenu);

            this.eventBus.AddListener<GameChannel.TheGameHasFinished>(this, AtTheGameHasFinished);
            this.eventBus.AddListener<GameChannel.StartGame>(this, AtStartGame);

            this.eventBus.AddListener<GameChannel.NewGameSinglePlayerPressed>(this, AtNewGameSinglePlayerPressed); //when the new game overlay has been pressed, destroy this menu bar

            this.eventBus.AddListener<MenuBarChannel.EnableAllButtons>(this, (e) => {
                this.EnableAllButtons();
            });
            this.eventBus.AddListener<MenuBarChannel.DisableAllButtons>(this, (e) => {
                this.DisableAllButtons();
            });
        }

        //INITIALIZATION:
        public void Init(SolitaireBoardModel board, SolitaireBoardViewModel boardViewModel)
        {
            this.boardBus = board.myBus;

            // The undo and auto-win buttons arrive as power-up prefabs on the board bus, not as
            // serialized fields.
            board.myBus.AddListener<SolitaireChannel.ConnectPowerUpToBoardBus<GameBoardInsertable.UseUndo>>(this, (e) =>
            {
                this.undoButton = e.prefabInstance.GetComponentInChildren<Button>();
                this.initialTextColors.Add(undoButton.GetComponentInChildren<Text>(), undoButton.GetComponentInChildren<Text>().color);
            });

            board.myBus.AddListener<SolitaireChannel.ConnectPowerUpToBoardBus<GameBoardInsertable.AutoEnd>>(this, (e) =>
            {
                this.autoWinButton = e.prefabInstance;
                autoWinButton.GetComponent<AlraVex.AutoWinButton>().AttachToBoard(board, boardViewModel);
                // Starts hidden. ToggleNewGameContextMenu reads this reference when opening, so
                // the auto-win power-up must be connected before the menu is first opened.
                autoWinButton.SetActive(false);
            });

            board.myBus.AddListener<BoardChannel.AutoWin>(this, (e) => {
                this.DisableAllButtons(); //disable all buttons
            });

            //NEW GAME
            Jalbelio.Events.EventBus.Instance.Publish(
            new SlotChannel.AttachPrefab("NewGameButton", "NewGameButton", "slot_new_game",
                (GameObject button) =>
                {
                    // Each slot callback receives the instantiated prefab, and attached buttons
                    // get their label color recorded just like the fixed buttons.
                    button.GetComponent<SinglePlayerNewGameButton>().AttachToBoard(board);
                    this.initialTextColors.Add(button.GetComponentInChildren<Text>(), button.GetComponentInChildren<Text>().color);
                }, this.gameObject
            )
            );

            //REPLAY
            Jalbelio.Events.EventBus.Instance.Publish(
            new SlotChannel.AttachPrefab("ReplayButton", "ReplayButton", "slot_replay",
                (GameObject button) =>
                {
                    button.GetComponent<ReplayButton>().AttachToBoard(board);
                    this.initialTextColors.Add(button.GetComponentInChildren<Text>(), button.GetComponentInChildren<Text>().color);
                }, this.gameObject
            )
            );

            //VOLUME
            Jalbelio.Events.EventBus.Instance.Publish(
            new SlotChannel.AttachPrefab("VolumeButton", "VolumeToggleParent", "slot_toggle_volume",
                null, this.gameObject
            )
            );

            //TIMER
            Jalbelio.Events.EventBus.Instance.Publish(
                new SlotChannel.AttachPrefab("BoardTimer", "BoardTimer", "slot_board_timer",
                    (GameObject go) =>
                    {
                        // EnableAllButtons and DisableAllButtons both use this reference, so the
                        // timer must be attached before either of them runs.
                        boardTimer = go; //keep the reference to the timer game object
                        go.GetComponent<BoardTimerViewModel>().AttachToBoard(board);
                    }, this.gameObject
                )
            );

            //SCORE
            Jalbelio.Events.EventBus.Instance.Publish(
            new SlotChannel.AttachPrefab("ScoreText", "ScoreTextContainer", "slot_text_score_area",
                (GameObject go) =>
                {
                    // Also used by EnableAllButtons and DisableAllButtons, which hide and show the
                    // score with the buttons.
                    boardScore = go; //keep the reference to the score game object
                    go.GetComponent<ScoreView>().AttachToBoardBus(board);
                }, this.gameObject
            )
            );
        }

        private void AtStartGame(GameChannel.StartGame ev)
        {
            this.EnableAllButtons();
        }

        private void AddToggleCallbacks()
        {
            try
            {
                // Without these three references no click handlers are wired. settingsMenuButton
                // is not checked here, so a missing one throws inside the try and is only logged.
                if (this.backgroundImageClickHandler == null || this.newGameContextMenuToggle == null || this.backgroundImage == null)
                    return;

                // The menu starts closed, with the background ignoring clicks.
                this.backgroundImage.raycastTarget = false;
                this.contextMenuContainer.SetActive(false);

                // The background only receives clicks while the menu is open. A click there
                // publishes ClickOverlayNewGameContextMenu and closes the menu.
                this.backgroundImageClickHandler.onClick.AddListener(() =>
                {
                    Jalbelio.Events.EventBus.Instance.Publish(new GameChannel.ClickOverlayNewGameContextMenu());
                    this.ToggleNewGameContextMenu();
                });
                this.newGameContextMenuToggle.onClick.AddListener(this.ToggleNewGameContextMenu);
                this.settingsMenuButton.onClick.AddListener(this.OpenSettingsMenu);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        //CONTEXT MENU:
        public bool NewGameContextMenuIsOpen()
        {
            // The open state is the container's own active flag, so anything else that activates
            // the container also counts as open.
            return this.contextMenuContainer.activeSelf;
        }

        public void ToggleNewGameContextMenu()
        {
            if (this.NewGameContextMenuIsOpen())
            {
                // Closing turns off the background click-catcher and sends the slot back behind
                // the others.
                this.backgroundImage.raycastTarget = false;
                backgroundImageClickHandler.interactable = false;
                this.contextMenuContainer.SetActive(false);

                // Restores the auto-win button only if opening the menu had hidden it.
                if (this.autoWinButtonActive)
                {
                    this.autoWinButton.SetActive(true);
                    this.autoWinButtonActive = false;
                }

                this.GetComponentInParent<Slot>().SendToBack();
            }
            else
            {
                // Opening makes the background catch clicks, so a click outside the menu closes
                // it, and brings the slot to the front.
                this.backgroundImage.raycastTarget = true;
                backgroundImageClickHandler.interactable = true;
                this.contextMenuContainer.SetActive(true);

                // The auto-win button is hidden while the menu is open, and that fact is
                // remembered so closing can show it again.
                if (this.autoWinButton.activeSelf)
                {
                    this.autoWinButtonActive = true;
                    this.autoWinButton.SetActive(false);
                }

                GetComponentInParent<Slot>().BringToFront();
            }
        }

        private void OpenSettingsMenu()
        {
            eventBus.Publish(new NavigationChannel.Open(new SinglePlayerNavigationChannel.SettingsScreen(Jalbelio.Navigation.Manager.ScreenType.Modal)));
        }

        /// <summary>
        /// Opens the menu at the end of a game, as requested by GameResultsVMSinglePlayer. Unlike
        /// ToggleNewGameContextMenu, it leaves the background non-clickable, so clicking outside
        /// does not close the menu. Only the settings button is re-enabled here.
        /// </summary>
        private void AtOpenNewGameContextMenu(MenuBarChannel.OpenNewGameContextMenu e) {
            this.backgroundImage.raycastTarget = false;
            backgroundImageClickHandler.interactable = false;
            this.contextMenuContainer.SetActive(true);
            this.EnableButton(settingsMenuButton); //enable settings menu button
            this.GetComponentInParent<Slot>().BringToFront();
        }

        //ENABLE/DISABLE:
        private void AtTheGameHasFinished(GameChannel.TheGameHasFinished e)
        {
            // Set before the null check, so it is cleared even when the background is missing; the
            // early return then leaves the buttons as they are.
            this.gameIsRunning = false;
            if (this.backgroundImage == null)
                return;
            this.backgroundImage.raycastTarget = false;
            backgroundImageClickHandler.interactable = false;

            // Cleared so that a later close of the menu does not bring back the auto-win button.
            this.autoWinButtonActive = false;

            this.DisableAllButtons();
        }

        void OnDestroy()
        {
            // Removes this object's listeners from the global bus and, if Init has run, from the
            // board bus too.
            this.eventBus.RemoveAllListeners(this);
            initialTextColors.Clear();
            if (boardBus != null)
            {
                boardBus.RemoveAllListeners(this);
            }
        }

        /// <summary>
        /// All steps share one try block, so if an attached object such as the timer is still null,
        /// the exception is logged and the later steps are skipped.
        /// </summary>
        protected void EnableAllButtons()
        {
            try
            {
                this.boardScore.SetActive(true);
                this.boardTimer.SetActive(true);

                EnableButton(newGameContextMenuToggle);
                EnableButton(settingsMenuButton);

                if (this.undoButton != null)
                {
                    EnableButton(undoButton);

                    // The undo button's touch-input component is switched on and off together with
                    // its interactable flag.
                    UndoPowerUp.UndoTouchInput undoInput = this.undoButton.GetComponent<UndoPowerUp.UndoTouchInput>();
                    //check null exception and whether enabled
                    if (undoInput != null && !undoInput.enabled) {
                        undoInput.enabled = true;
                    }
                }

                boardTimerLabel.SetActive(true);
                boardScoreLabel.SetActive(true);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        protected void DisableAllButtons()
        {
            try
            {
                this.boardScore.SetActive(false);
                this.boardTimer.SetActive(false);

                DisableButton(newGameContextMenuToggle);
                DisableButton(settingsMenuButton);

                if (this.undoButton != null)
                {
                    DisableButton(undoButton);

                    UndoPowerUp.UndoTouchInput undoInput = this.undoButton.GetComponent<UndoPowerUp.UndoTouchInput>();
                    //check null exception and whether enabled
                    if (undoInput != null && undoInput.enabled)
                    {
                        undoInput.enabled = false;
                    }
                }

                boardTimerLabel.SetActive(false);
                boardScoreLabel.SetActive(false);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        protected void EnableButton(Button button)
        {
            if (button == null)
                return;
            try
            {
                button.interactable = true;
                Text text = button.GetComponentInChildren<Text>();
                // Only labels recorded in initialTextColors get their color and shadow back; other
                // labels stay as DisableButton left them.
                if (text != null && initialTextColors.ContainsKey(text))
                {
                    text.color = initialTextColors[text];
                    Shadow shadow = text.GetComponent<Shadow>();
                    if (shadow != null)
                    {
                        shadow.enabled = true;
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError("MenuBar single player. Enable button " + button.name + " failed! " + e.Message);
            }
        }

        protected void DisableButton(Button button)
        {
            if (button == null)
                return;
            try
            {
                button.interactable = false;
                Text text = button.GetComponentInChildren<Text>();
                // Every label gets the disabled color and loses its shadow, whether or not it was
                // recorded.
                if (text != null)
                {
                    text.color = disableButtonTextColor;
                    Shadow shadow = text.GetComponent<Shadow>();
                    if (shadow != null)
                    {
                        shadow.enabled = false;
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError("MenuBar single player. Disable button " + button.name + " failed! " + e.Message);
            }
        }

        protected void AtNewGameSinglePlayerPressed(GameChannel.NewGameSinglePlayerPressed ev)
        {
            // Destroying the object triggers OnDestroy, which removes the listeners from both
            // buses.
            Destroy(this.gameObject);
        }
    }
}
