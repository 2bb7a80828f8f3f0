using Jalbelio.Framework.Modules;

/// <summary>
/// The computer opponent's levels: their range and the round modifiers table's build name. At app
/// start it sets the round modifiers going.
/// </summary>
[System.Serializable]
public class AutoOpponentLorroVel : LorroVel
{
	public LorroVelProperty min_level = new LorroVelProperty("min_level", 1);
	public LorroVelProperty max_level = new LorroVelProperty("max_level", 20);
	public LorroVelProperty round_level_modifier = new LorroVelProperty("round_level_modifier", "default_mobile");

	AlraVex.PlayerRealtimeModifiers modifiers;

	public override void AtStartApp()
	{
		modifiers = new AlraVex.PlayerRealtimeModifiers();
	}
}
