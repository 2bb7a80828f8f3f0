/*
 * Declares the coin economy's tunable values as LorroVel properties, each built from a string key
 * and a default number (20, 10, 240, 5 and 3). When the app starts, it constructs a CoinManager
 * and keeps it only in a local variable.
 */
using Jalbelio.Coins;
using Jalbelio.Events;
using Jalbelio.Framework.Modules;
using System;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class CoinsLorroVel : LorroVel {	
	public LorroVelProperty install_quantity = new LorroVelProperty("install_quantity",20);
	public LorroVelProperty play_quantity = new LorroVelProperty("play_quantity",10);
	public LorroVelProperty freeIntervalMinutes = new LorroVelProperty("freeIntervalMinutes",240); //4h
	public LorroVelProperty freeIntervalQuantity = new LorroVelProperty("freeIntervalQuantity",5);
	public LorroVelProperty freeIntervalMaxIntervals = new LorroVelProperty("freeIntervalMaxQuantity",3);
	
    public override void AtStartApp()
    {
        var coins = new CoinManager();
        coins.ToString();
    }
}
