using Jalbelio.Base;
using MHIAP;

/// <summary>
/// A shop list view model: it shows the packages of a shop model.
/// </summary>
public interface IShopListVM
{
	void AttachModel(ShopModel model);
}
