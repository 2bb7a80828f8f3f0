/*
 * The two states of the magic power-up: on and off.
 */
namespace MagicPowerUp
{
	public enum MagicState
	{
		Enabled,
		Disabled
	}
}
