using UnityEngine;
using UnityEngine.UI;
using Jalbelio.Events;

namespace AlraVex
{
	/// <summary>
	/// Where a card view finds its art: the face or the back from Resources, and the suit colour.
	/// </summary>
	public class CardViewAttributes : MonoBehaviour
	{
		public string spritesFolder = "Cards";
		public Color redColor = Color.red;
		public Color blackColor = Color.black;

		public Sprite GetResourceSprite(Card card)
		{
			return Resources.Load<Sprite>(spritesFolder + "/" + (card.IsFaceUp() ? card.Suit + "_" + card.Value : "Back"));
		}

		public Color GetCardColor(Card card)
		{
			return card.IsRed() ? redColor : blackColor;
		}
	}

	/// <summary>
	/// One card on screen. A tap asks the board to send the card where it can go; a drag lifts it
	/// (with the cards above it) and drops it on the pile under the pointer.
	/// </summary>
	public class CardViewModel : SmarterDragAndTouch, IPoolRelease
	{
		protected Card card;
		protected IEventBus boardBus;

		protected Image ui_img;
		protected GameObject ui_highlight;
		protected GameObject ui_card_stars_trail;
		protected CanvasGroup ui_canvas_group;
		protected CardViewAttributes attributes;

		public void AttachModel(Card card, IEventBus boardBus)
		{
			this.card = card;
			this.boardBus = boardBus;
			UpdateUI();
		}

		public Card GetCard()
		{
			return card;
		}

		/// <summary>
		/// Finds the parts of the card prefab: CenterContainer/Image, Highlight and CardTrailStars.
		/// </summary>
		public virtual void Init()
		{
			Transform center = transform.FindChild("CenterContainer");
			ui_img = center.FindChild("Image").GetComponent<Image>();
			ui_highlight = center.FindChild("Highlight").gameObject;
			ui_card_stars_trail = center.FindChild("CardTrailStars").gameObject;
			ui_canvas_group = GetComponent<CanvasGroup>();
			attributes = GetComponent<CardViewAttributes>();
		}

		public void UpdateUI()
		{
			UpdateUINow();
		}

		protected virtual void UpdateUINow()
		{
			if (ui_img == null || attributes == null)
			{
				Init();
			}
			gameObject.name = card.ToString();
			ui_img.sprite = attributes.GetResourceSprite(card);
			ui_highlight.SetActive(card.IsHighlighted());
			ui_card_stars_trail.SetActive(card.starsTrail == CardStarsTrail.STARS_TRAIL_ENABLED);
			ui_canvas_group.alpha = 1f;
		}

		public virtual void ReleaseObject()
		{
			card = null;
			boardBus = null;
			PoolManager.ReleaseObject(gameObject);
		}

		protected override bool CanTouch()
		{
			return card != null && boardBus != null && card.IsInteractable;
		}

		protected override bool CanDrag()
		{
			return CanTouch() && card.IsFaceUp() && card.board.canDrag;
		}

		protected override void AtTouch(MHPointerEventData e)
		{
			boardBus.Publish(new BoardChannel.TouchCard(this, null, false, e));
		}

		protected override void AtBeginDrag(MHPointerEventData e)
		{
			boardBus.Publish(new BoardChannel.TouchCard(this, null, true, e));
		}

		protected override void AtDrag(MHPointerEventData e)
		{
			boardBus.Publish(new BoardChannel.MovingPileDrag(e));
		}

		protected override bool AtEndDrag(MHPointerEventData e)
		{
			BoardChannel.MovingPileEndDrag drop = new BoardChannel.MovingPileEndDrag(e, this);
			boardBus.Publish(drop);
			return drop.destinationWasValidAndMoveWasMade;
		}
	}
}
