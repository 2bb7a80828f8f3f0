/*
 * At app start, chooses the shop manager from shop_manager_type, where "magic" and "versus" are
 * the recognised values, and then creates the purchase manager; currencies_used is only read by
 * SoomlaCurrencyAssets to decide which currencies to load.
 */
using Jalbelio.Framework;
using Jalbelio.Currencies;
using Jalbelio.VersusSolitaire;
using UnityEngine;
using System;
using Jalbelio.Framework.Modules;
using AlraVex;

[Serializable]
public class IAPLorroVel : LorroVel {

  AlraVex.IShopManager shopManager;

  PurchaseManager purchaseManager;

  public LorroVelProperty currencies_used = new LorroVelProperty("currencies_used", "magic");//just to have currencies_used in the lorrovel list

  public LorroVelProperty shop_manager_type = new LorroVelProperty("shop_manager_type", "magic");

  public override void AtStartApp() {

		// Any other value leaves shopManager null, and the check below then only logs an error.
		switch (shop_manager_type.AsString) {
			case "magic":
				shopManager = new MagicShopManager();
				break;
			case "versus":
				shopManager = new VersusShopManager();
				break;
		}

    if (shopManager == null) {
      Debug.LogError("There is an IAPLorroVel but no shopManager");
    }

    purchaseManager = new PurchaseManager();
    if (purchaseManager == null) {
      throw new UnityEngine.UnityException("Could not create PurchaseManager!");
    }
  }
}
