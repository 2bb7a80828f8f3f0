using MHIAP;

namespace AlraVex
{
    /// <summary>
    /// Chooses the shop to open and remembers the last one opened.
    /// </summary>
    public interface IShopManager
    {
        ShopType GetValidShopToOpen();
        ShopType GetLastOpenedShopType();
    }
}
