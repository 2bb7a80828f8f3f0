using Jalbelio.Base;
using MHIAP;

/// <summary>
/// Marker type for shop list view models; it has no members.
/// </summary>
public interface IShopListVM
{

}
