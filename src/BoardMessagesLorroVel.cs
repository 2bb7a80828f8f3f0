/*
 * Builds the board message conditions object chosen by the conditions_set_name property when the
 * app starts, and hands it out through GetConditions, which returns null until AtStartApp has run.
 */
using Jalbelio.BoardMessages;
using Jalbelio.Framework.Modules;
using UnityEngine;

[System.Serializable]
public class BoardMessagesLorroVel : LorroVel
{
	public LorroVelProperty conditions_set_name = new LorroVelProperty("conditions_set_name", "default");
	public LorroVelProperty time_between_messages = new LorroVelProperty("time_between_messages", 3);
	public LorroVelProperty has_sounds = new LorroVelProperty("has_sounds", true);
	
	private IBoardMessagesConditions conditions;

	public override void AtStartApp()
	{
		// Only "default" is recognised, and any other name throws at startup.
		switch (conditions_set_name.AsString)
		{
			case "default":
				// The has_sounds flag is read once here.
				conditions = new DefaultBoardMessagesConditions(has_sounds.AsBool);
				break;
			default:
				throw new UnityException("Unknown board message conditions!");
		}
	}
	
	public IBoardMessagesConditions GetConditions()
	{
		return conditions;
	}
}
