using System;
using MHIAP;

namespace Jalbelio.Events
{
    /// <summary>
    /// The purchase flow: a buy view starts it, the purchase manager ends it with the result; a view
    /// waiting for prices asks for the packages' status and is called back when they are known.
    /// </summary>
    public class IAPChannel : GameEvent
    {
        public string channelName = "IAPChannel";

        public class PurchaseStart : IAPChannel
        {
            public CurrencyPackage package;

            public PurchaseStart(CurrencyPackage package)
            {
                this.package = package;
            }
        }

        public class PurchaseEnd : IAPChannel
        {
            public CurrencyPackage package;
            public PurchaseResult result;

            public PurchaseEnd(CurrencyPackage package, PurchaseResult result)
            {
                this.package = package;
                this.result = result;
            }
        }

        public class PackagesStatus : IAPChannel
        {
            public object sender;
            public Action onReady;

            public PackagesStatus(object sender, Action onReady)
            {
                this.sender = sender;
                this.onReady = onReady;
            }
        }
    }
}
