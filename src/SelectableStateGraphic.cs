/*
 * Mirrors a Selectable's visual states on another object. DoTransition records the new state and
 * then, depending on transition, swaps the Image sprite, fires an Animator trigger, or stops and
 * starts DOTween animations in children keyed by the trigger names. The Image and Animator are
 * looked up lazily and cached. Asking for the current state again does nothing, and exceptions
 * raised during a transition are logged rather than thrown.
 */
using System;
using UnityEngine;
using UnityEngine.UI; 
using Jalbelio.Base;
public class SelectableStateGraphic : MHBehaviour 
{
	public SelectableStateGraphic.SelectionState currentState;

	/// <summary>
	/// The declaration order gives the integer mapping used by DoTransition(int): 0 is Normal and 3
	/// is Disabled.
	/// </summary>
	public enum SelectionState
	{
		Normal,
		Highlighted,
		Pressed,
		Disabled
	}

	//Specifies how UI Selectable transitions into the desired state
	public Selectable.Transition transition;

	public SpriteState spriteState;
	public AnimationTriggers animationTriggers;

	protected Image image;
	protected Animator animator;
	/// <summary>
	/// Captured on the first InitSprite call, this is the sprite that a return to Normal restores.
	/// </summary>
	protected Sprite normalSprite;

	public bool triggerAllAnimationTypes = false;

	private void Awake()
	{
		InitSprite ();
	}


	/// <summary>
	/// Returns early once an Image is cached. With no Image on the object, the field stays null and
	/// GetComponent is retried on every sprite transition.
	/// </summary>
	private void InitSprite() {
		if (image != null) {
			return;
		}

		image = GetComponent<Image> ();

		// Get the specified state Graphics
		if (image != null) {
			normalSprite = image.sprite;
		}		
	}

	private void InitAnimators() {
		if (animator != null) {
			return;
		}
		
		animator = GetComponent<Animator> ();
		if (animator == null) {
			throw new UnityException ("SelectableState cannot find Animator component.");
		}
	}

	public void DoTransition( SelectableStateGraphic.SelectionState newState)
	{

    try {
      // currentState defaults to Normal, so a first call asking for Normal changes nothing.
      if(currentState == newState) {
        return;
      }

      SelectableStateGraphic.SelectionState oldState = currentState;

      // The state is stored before the visual switch, so if a transition throws, currentState
      // still holds newState.
      currentState = newState;

      switch (transition)
      {
      case Selectable.Transition.None: //Do none for this state.
        break;
      case Selectable.Transition.SpriteSwap:
        DoSpriteTransition (newState);
        break;
      case Selectable.Transition.Animation:
        if(triggerAllAnimationTypes) {
          // The old state is passed so the animations tagged for it can be stopped before the new
          // ones start.
          DoAnimationChildren(oldState, newState);
        } else {
          DoAnimationTransition (newState);
        }
        break;
      default:
        throw new UnityException ("DoTransition transition not supported");
      }
    } catch (Exception e) {
      Debug.LogException(e);
    }
	}

  /// <summary>
  /// Out-of-range values get no check. For example, 7 with SpriteSwap reaches the default branch,
  /// which throws; the exception is logged, and currentState is left at 7.
  /// </summary>
  public void DoTransition( int state) {
    DoTransition((SelectableStateGraphic.SelectionState)state);
  }

	private void DoSpriteTransition(SelectableStateGraphic.SelectionState newState)
	{
		InitSprite();

		if (image == null) {
			return;
		}

		switch (newState)
		{
		case SelectableStateGraphic.SelectionState.Disabled:
			// A missing disabled, highlighted or pressed sprite leaves the current sprite in
			// place, whereas Normal always assigns normalSprite.
			if (spriteState.disabledSprite != null)
				image.sprite = spriteState.disabledSprite;
			break;
		case SelectableStateGraphic.SelectionState.Highlighted:
			if (spriteState.highlightedSprite != null)
				image.sprite = spriteState.highlightedSprite;
			break;
		case SelectableStateGraphic.SelectionState.Normal:
			image.sprite = normalSprite;
			break;
		case SelectableStateGraphic.SelectionState.Pressed:
			if (spriteState.pressedSprite != null)
				image.sprite = spriteState.pressedSprite;
			break;
		default:
			throw new UnityException ("DoSpriteTransition state not supported");
		}
	}

	private void DoAnimationTransition(SelectableStateGraphic.SelectionState newState)
	{
		InitAnimators ();

		if (animator == null) {
			return;
		}
	
		switch (newState)
		{
		case SelectableStateGraphic.SelectionState.Disabled:
			// The trigger names come from animationTriggers, so they must match parameters on the
			// Animator.
			animator.SetTrigger(animationTriggers.disabledTrigger);
			break;
		case SelectableStateGraphic.SelectionState.Highlighted:
			animator.SetTrigger(animationTriggers.highlightedTrigger);
			break;
		case SelectableStateGraphic.SelectionState.Normal:
			animator.SetTrigger(animationTriggers.normalTrigger);
			break;
		case SelectableStateGraphic.SelectionState.Pressed:
			animator.SetTrigger(animationTriggers.pressedTrigger);
			break;
		default:
			throw new UnityException ("DoAnimationTransition state not supported");
		}
	}

	private void DoAnimationChildren(SelectableStateGraphic.SelectionState oldState, SelectableStateGraphic.SelectionState newState)
	{
		// Animations tagged with the old state's trigger name are stopped first, then those tagged
		// with the new state's name are started.
		switch (oldState)
		{
		case SelectableStateGraphic.SelectionState.Disabled:
			AnimationHelper.KillDOTweenAnimationsInChildren(gameObject, animationTriggers.disabledTrigger);
			break;
		case SelectableStateGraphic.SelectionState.Highlighted:
			AnimationHelper.KillDOTweenAnimationsInChildren(gameObject, animationTriggers.highlightedTrigger);
			break;
		case SelectableStateGraphic.SelectionState.Normal:
			AnimationHelper.KillDOTweenAnimationsInChildren(gameObject, animationTriggers.normalTrigger);
			break;
		case SelectableStateGraphic.SelectionState.Pressed:
			AnimationHelper.KillDOTweenAnimationsInChildren(gameObject, animationTriggers.pressedTrigger);
			break;
		default:
			throw new UnityException ("DoAnimationTransition state not supported");
		}


		switch (newState)
		{
		case SelectableStateGraphic.SelectionState.Disabled:
			AnimationHelper.StartAllAnimationsInChildren(gameObject, animationTriggers.disabledTrigger);
			break;
		case SelectableStateGraphic.SelectionState.Highlighted:
			AnimationHelper.StartAllAnimationsInChildren(gameObject, animationTriggers.highlightedTrigger);
			break;
		case SelectableStateGraphic.SelectionState.Normal:
			AnimationHelper.StartAllAnimationsInChildren(gameObject, animationTriggers.normalTrigger);
			break;
		case SelectableStateGraphic.SelectionState.Pressed:
			AnimationHelper.StartAllAnimationsInChildren(gameObject, animationTriggers.pressedTrigger);
			break;
		default:
			throw new UnityException ("DoAnimationTransition state not supported");
		}
	}
	
}
