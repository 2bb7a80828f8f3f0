/*
 * Creates the sound toggle manager when the app starts, which schedules the volume button
 * attachment.
 */
using System;

[Serializable]
public class SoundToggleLorroVel : LorroVel
{
	public AlraVex.SoundToggleManager soundToggleManager;
	public SoundToggleLorroVel()
	{
	}

	public override void AtStartApp()
	{
		soundToggleManager = new AlraVex.SoundToggleManager();
	}
}
