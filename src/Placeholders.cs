// Placeholders for types that other areas own, holding only what other files use until the owner's
// version lands: ShopModel (the first commit's ShopModel.cs; here no package).
using System;
using System.Collections.Generic;
using AlraVex;

public class ShopModel
{
	public ShopModel(MHIAP.ShopType type, MHIAP.OfferType offerType, MHIAP.PayingStatus status)
	{
	}

	public List<MHIAP.CurrencyPackage> GetPackages()
	{
		return new List<MHIAP.CurrencyPackage>();
	}
}
