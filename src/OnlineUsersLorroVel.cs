/*
 * Supplies the settings that OnlineUsersManager reads: a user range of 1300 to 2400, band start
 * hours of 0, 9 and 18, and a jitter of 70 added or subtracted on each count request.
 */
using System;

using Jalbelio.Framework.Modules;
using Jalbelio.Base;

[Serializable]
public class OnlineUsersLorroVel : LorroVel 
{
	public LorroVelProperty min_users = new LorroVelProperty ("min_users", 1300);
	public LorroVelProperty max_users = new LorroVelProperty ("max_users", 2400);
	public LorroVelProperty interval_1_start_hour = new LorroVelProperty ("interval_1", 0);
	public LorroVelProperty interval_2_start_hour = new LorroVelProperty ("interval2", 9);
	public LorroVelProperty interval_3_start_hour = new LorroVelProperty ("interval_3", 18);
	public LorroVelProperty round_modifer = new LorroVelProperty ("round_modifier", 70);
}
