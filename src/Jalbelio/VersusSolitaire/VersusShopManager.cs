using AlraVex;
using Jalbelio.Base;
using Jalbelio.Events;
using MHIAP;

namespace Jalbelio.VersusSolitaire
{
    /// <summary>
    /// The shop manager of the versus build: its coins are sold in the default shop, whatever the
    /// balance; remembers the shop opened last.
    /// </summary>
    public class VersusShopManager : MHModel, IShopManager
    {
        ShopType lastOpenedShop;

        public VersusShopManager()
        {
            EventBus.Instance.AddListener<ShopChannel.ShopModalOpened>(this, e => lastOpenedShop = e.shopType);
            EventBus.Instance.Publish(new StickyChannel.ProviderRequestAsync<IShopManager>(this));
        }

        public ShopType GetValidShopToOpen()
        {
            return ShopType.defaultShop;
        }

        public ShopType GetLastOpenedShopType()
        {
            return lastOpenedShop;
        }
    }
}
