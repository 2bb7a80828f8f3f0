/*
 * Holds the magic currency's settings with defaults of 5 at install, 24 times 60 times 60 = 86400
 * cooldown seconds and 1 daily; AtStartApp creates the MagicManager.
 */
using System;

using Jalbelio.Framework.Modules;
using Jalbelio.Base;
using Jalbelio.Currencies;
using AlraVex;

[Serializable]
public class MagicLorroVel : LorroVel 
{
	public LorroVelProperty install_quantity = new LorroVelProperty ("install_quantity", 5);
	public LorroVelProperty dailySecondsCD = new LorroVelProperty ("dailySecondsCD", 24 * 60 * 60);
	public LorroVelProperty dailyQuantity = new LorroVelProperty ("dailyQuantity", 1);

	override public void AtStartApp ()
	{
		new MagicManager();
	}

}
