using UnityEngine.EventSystems;
using Jalbelio.Base;
using Jalbelio.Events;

namespace HintPowerUp
{
	/// <summary>
	/// Hint button: sends throttled hint requests to the board bus until the game stops; off while
	/// the board has no hint to give.
	/// </summary>
	public class HintTouchInput : MHBehaviour, IPointerClickHandler
	{
		IEventBus boardBus;
		ThrottleCallback clickEvent;

		public void AttachToBoardBus(IEventBus bus)
		{
			boardBus = bus;
			clickEvent = new ThrottleCallback(() => boardBus.Publish(new BoardChannel.HintActionEvent()), "HintTouchInput");
			boardBus.AddListener<BoardChannel.HintStateEvent>(this, e => GetComponent<UnityEngine.UI.Button>().interactable = e.state == HintState.Enabled);
			boardBus.AddListener<BoardChannel.AfterCardsReachedDestination>(this, e => GetComponent<UnityEngine.UI.Button>().interactable = true);
			EventBus.Instance.AddListener<GameChannel.BeforeStopGame>(this, AtBeforeStopGame);
		}

		void AtBeforeStopGame(GameChannel.BeforeStopGame e)
		{
			boardBus.RemoveAllListeners(this);
			EventBus.Instance.RemoveAllListeners(this);
			clickEvent = null;
		}

		public void OnPointerClick(PointerEventData data)
		{
			if (clickEvent != null)
			{
				clickEvent.Trigger();
			}
		}
	}
}
