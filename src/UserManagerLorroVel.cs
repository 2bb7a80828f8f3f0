/*
 * Creates the UserManager when the app starts; its constructor loads the stored paying status and
 * announces the instance on the event bus.
 */
using UnityEngine;
using System.Collections;
using Jalbelio.Base;
using System;
using Hashtable = System.Collections.Hashtable;
using Random = System.Random;
using AlraVex;


[Serializable]
public class UserManagerLorroVel : LorroVel {

	private AlraVex.UserManager userManager;
	public override void AtStartApp() {
		userManager = new AlraVex.UserManager();
		if(userManager == null) {
			throw new UnityException("Could not create UserManager!");
		}
	}
}
