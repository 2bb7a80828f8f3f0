// Stand-in for Unity's UI controls (Selectable, Button and their settings), written for this
// project to run the game under .NET. A pointer click reaches them through UnityStandIn.Pointer.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct SpriteState
    {
        [SerializeField] Sprite m_HighlightedSprite;
        [SerializeField] Sprite m_PressedSprite;
        [SerializeField] Sprite m_DisabledSprite;

        public Sprite highlightedSprite { get { return m_HighlightedSprite; } }
        public Sprite pressedSprite { get { return m_PressedSprite; } set { m_PressedSprite = value; } }
        public Sprite disabledSprite { get { return m_DisabledSprite; } }
    }

    [Serializable]
    public class AnimationTriggers
    {
        [SerializeField] string m_NormalTrigger = "Normal";
        [SerializeField] string m_HighlightedTrigger = "Highlighted";
        [SerializeField] string m_PressedTrigger = "Pressed";
        [SerializeField] string m_DisabledTrigger = "Disabled";

        public string normalTrigger { get { return m_NormalTrigger; } }
        public string highlightedTrigger { get { return m_HighlightedTrigger; } }
        public string pressedTrigger { get { return m_PressedTrigger; } }
        public string disabledTrigger { get { return m_DisabledTrigger; } }
    }

    /// <summary>
    /// A control with a visual state. DoStateTransition is called when interactable changes, when it
    /// is enabled, and on pointer enter/exit/down/up; the base shows nothing.
    /// </summary>
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        public enum Transition { None, SpriteSwap, Animation }

        protected enum SelectionState { Normal, Highlighted, Pressed, Disabled }

        [SerializeField] SpriteState m_SpriteState;
        [SerializeField] bool m_Interactable = true;
        [SerializeField] Graphic m_TargetGraphic;

        [NonSerialized] bool isPointerInside;
        [NonSerialized] bool isPointerDown;

        public SpriteState spriteState { get { return m_SpriteState; } set { m_SpriteState = value; } }
        public Graphic targetGraphic { get { return m_TargetGraphic; } set { m_TargetGraphic = value; } }

        public bool interactable
        {
            get { return m_Interactable; }
            set
            {
                if (m_Interactable == value)
                    return;
                m_Interactable = value;
                DoStateTransition(currentSelectionState, false);
            }
        }

        public virtual bool IsInteractable()
        {
            // Unity also returns false when a parent CanvasGroup blocks interaction; here only the
            // flag counts.
            return m_Interactable;
        }

        protected SelectionState currentSelectionState
        {
            get
            {
                if (!IsInteractable())
                    return SelectionState.Disabled;
                if (isPointerDown)
                    return SelectionState.Pressed;
                if (isPointerInside)
                    return SelectionState.Highlighted;
                return SelectionState.Normal;
            }
        }

        protected virtual void Awake()
        {
            if (m_TargetGraphic == null)
                m_TargetGraphic = GetComponent<Graphic>();
        }

        protected virtual void OnEnable()
        {
            DoStateTransition(currentSelectionState, true);
        }

        protected virtual void OnDisable()
        {
            isPointerDown = false;
            isPointerInside = false;
        }

        protected virtual void DoStateTransition(SelectionState state, bool instant)
        {
        }

        void Evaluate()
        {
            if (IsActive())
                DoStateTransition(currentSelectionState, false);
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            // Any mouse button counts here; Unity's Selectable ignores presses and releases other
            // than the left button.
            isPointerDown = true;
            Evaluate();
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            isPointerDown = false;
            Evaluate();
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            isPointerInside = true;
            Evaluate();
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
            isPointerInside = false;
            Evaluate();
        }
    }

    /// <summary>
    /// A pointer click invokes onClick when the button is active, enabled and interactable.
    /// </summary>
    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Unity's Button ignores clicks other than the left button; this stub invokes onClick
            // for any button.
            if (IsActive() && IsInteractable())
                m_OnClick.Invoke();
        }
    }
}
