/*
 * Declares pile events: a generic failed-addition event whose two public fields are set by
 * assignment because it has no constructor, and a data-free view update.
 */
using Jalbelio.Base;
using Jalbelio.VersusSolitaire;
using Jalbelio;


namespace Jalbelio.Events
{
    using UnityEngine;

    public class PilesChannel : GameEvent
    {
        public string channelName = "PilesChannel";

        public class CardsAdditionFailed<T1, T2> : PilesChannel
        {
            public T1 cardsList;
            public T2 toReturnPile;
        }

        public class UpdatePileView : PilesChannel
        {
        }
    }
}
