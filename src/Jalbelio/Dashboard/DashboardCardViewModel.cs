/*
 * Card view for the dashboard that shows a separate top image for the card's value alongside the
 * base card image and highlight. Init looks up the prefab's child objects and caches them.
 * UpdateUINow calls Init when the image or attributes are missing, then redraws from the card
 * model. Selection changes only trigger a redraw, and ReleaseObject resets the selection graphic
 * before handing over to the base release.
 */
using AlraVex;
using Jalbelio;
using Jalbelio.Events;
using Jalbelio.VersusSolitaire;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Jalbelio.Dashboard
{
    public class DashboardCardViewModel: CardViewModel
    {
        protected Image topText;

        public DashboardCardViewModel()
            : base()
        {
        }

        void Start()
        {
            base.Start();
        }

        public override void Init()
        {
            // Returns at once when the image, highlight and top image are all cached, so repeated
            // calls do no lookups.
            if (ui_img != null && ui_highlight != null && topText != null)
                return;
            
            // Falls back to the first child when no CenterContainer exists. Image, Highlight and
            // CardTrailStars must then sit under that container, or a UnityException names the
            // missing one.
            Transform centerImageTransform = transform.FindChild("CenterContainer");
            if (centerImageTransform == null)
                centerImageTransform = transform.GetChild(0);
            
            Transform imageTransform = centerImageTransform.FindChild("Image");
            if (imageTransform == null)
                throw new UnityException("CardViewModel malformed prefab, no Image child");

            Transform highlightTransform = centerImageTransform.FindChild("Highlight");
            if (highlightTransform == null)
                throw new UnityException("CardViewModel malformed prefab, no Highlight child");

            Transform starsTransform = centerImageTransform.FindChild("CardTrailStars");
            if (starsTransform == null)
                throw new UnityException("CardViewModel malformed prefab, no CardTrailStars child");
            
            ui_img = imageTransform.gameObject.GetComponent<Image>();
            ui_highlight = highlightTransform.gameObject;
            ui_card_stars_trail = starsTransform.gameObject;

            ui_canvas_group = gameObject.GetComponent<CanvasGroup>();
            
            topText = centerImageTransform.FindChild("TopText").GetComponent<Image>();
            
            // attributes holds a VersusCardViewAttributes, which lets UpdateUINow cast it back to
            // read value sprites.
            attributes = this.GetComponent<VersusCardViewAttributes>();
        }

        #region UPDATE_UI
        protected override void UpdateUINow()
        {
            if (ui_img == null || attributes == null)
            {
                Init();
            }

            // A card model must be set before redrawing; without one this throws.
            if (card == null)
                throw new UnityException ("Cannot update UI because no model card");

            gameObject.name = card.ToString();

            ui_img.sprite = attributes.GetResourceSprite(card);

            // Face-up cards show their value sprite at its native size in the top image. Face-down
            // cards hide that image, though its color is still updated below.
            if (card.IsFaceUp())
            {
                Sprite topSprite = ((VersusCardViewAttributes)attributes).GetValueSprite(card.Value);

                topText.enabled = true;
                topText.sprite = topSprite;

                topText.SetNativeSize();
            }
            else
            {
                topText.enabled = false;
            }

            Color c = attributes.GetCardColor(card);
            // The color is assigned only when it differs from the current one.
            if (topText.color != c)
                topText.color = c;

            ui_highlight.SetActive (card.IsHighlighted ());
            ui_canvas_group.alpha = 1f;
        }
        #endregion

        #region Game Actions

        private void OnSelect()
        {
            UpdateUI();
        }

        private void OnDeselect()
        {
            UpdateUI();
        }

        /// <summary>
        /// Declared without override, so this runs only when called through a
        /// DashboardCardViewModel reference. It needs a SelectableStateGraphic on the same object
        /// and resets it to Normal before the base release runs.
        /// </summary>
        public void ReleaseObject()
        {
            GetComponent<SelectableStateGraphic>().DoTransition(SelectableStateGraphic.SelectionState.Normal);
            base.ReleaseObject();
        }

        #endregion
    }
}
