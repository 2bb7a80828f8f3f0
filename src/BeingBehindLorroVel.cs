/*
 * Declares two named, serializable tunable values with defaults: 6 advance points and a 5-second
 * glow cooldown.
 */
using Jalbelio.Framework.Modules;
using System;

[Serializable]
public class BeingBehindLorroVel : LorroVel
{
    public LorroVelProperty advance_points = new LorroVelProperty("advance_points", 6);
    public LorroVelProperty glow_cooldown_seconds = new LorroVelProperty("glow_cooldown_seconds", 5);
}
