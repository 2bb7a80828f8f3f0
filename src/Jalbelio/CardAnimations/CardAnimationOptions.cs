/*
 * Inspector settings for a card animation: card count, fade delay, duration and mode, delay
 * between cards, whether cards stop on their path, and ordering by suit or by value.
 */
using UnityEngine;

namespace Jalbelio.CardAnimations
{
    public class CardAnimationOptions : MonoBehaviour
    {
        public enum CardOrder
        {
            Suite,
            Value
        }
        public enum FadeMode
        {
            None,
            Single,
            All,
            AllWhilePlaying
        }

        public int cardCount = 52;

        public float fadeDelay = 1f;
        public float fadeDuration = 0.2f;
        public float delayBetweenCards = 0.1f;

        public bool stopCardsOnPath = false;
        public CardOrder cardOrder = CardOrder.Suite;

        public FadeMode fadeMode = FadeMode.Single;
    }
}
