using System;

/// <summary>
/// The Facebook sign-in module: starts the FacebookManager at app start.
/// </summary>
[Serializable]
public class FacebookLorroVel : LorroVel
{
	public Jalbelio.FacebookManager facebookManager;

	public override void AtStartApp()
	{
		facebookManager = new Jalbelio.FacebookManager();
	}
}
