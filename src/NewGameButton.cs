/*
 * Offers a one-shot new-game action for a board. AttachToBoard stores the board, listens for
 * EnableNewGameButton on the board's bus and for BeforeStopGame on the global bus, wraps the click
 * in a throttled callback and hides the button until the enable event arrives. A click marks the
 * player's game data as stuck, then drops every listener and reference and hides the button.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Jalbelio.Base;
using Jalbelio.Events;

public class NewGameButton : MHBehaviour, IPointerClickHandler, IPoolRelease
{
	private AlraVex.SolitaireBoardModel board;
	protected ThrottleCallback eventTrigger;

	public void AttachToBoard(AlraVex.SolitaireBoardModel board)
	{
		this.board = board;

		AddListeners();

		// Clicks go through the throttle; once RemoveListeners clears it, OnPointerClick ignores
		// further clicks until the next AttachToBoard.
		this.eventTrigger = new ThrottleCallback(ThrottleClick, "NewGameButton");
		gameObject.SetActive(false);
	}

	protected void ThrottleClick()
	{
		this.board.player.gameData.SetStuck(true);
		
		RemoveListeners();
		if( this != null )
		{
			gameObject.SetActive(false);
		}
	}

	public void OnPointerClick(PointerEventData e)
	{
		if (this.eventTrigger != null)
		{
			this.eventTrigger.Trigger();
		}
	}

	private void AddListeners ()
	{
		this.board.myBus.AddListener<BoardChannel.EnableNewGameButton> (this, (BoardChannel.EnableNewGameButton e) =>
		{
			gameObject.SetActive(true);
		});

		EventBus.Instance.AddListener<GameChannel.BeforeStopGame> (this, (GameChannel.BeforeStopGame e) =>
		{
			gameObject.SetActive(false);

			RemoveListeners();
		});
	}

	private void RemoveListeners()
	{
		if (this != null && this.board != null && this.board.myBus != null)
		{
			this.board.myBus.RemoveAllListeners (this);
		}

		if (this != null)
		{
			EventBus.Instance.RemoveAllListeners (this);
		}

		this.board = null;
		this.eventTrigger = null;
	}
	
	private void OnDestroy ()
	{
		RemoveListeners ();
	}

	/// <summary>
	/// Listeners are dropped before the object returns to the pool, so a reused button needs
	/// AttachToBoard again.
	/// </summary>
	public void ReleaseObject()
	{
		RemoveListeners();
		PoolManager.ReleaseObject(this.gameObject);
	}

}
