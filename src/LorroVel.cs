using System;
using Jalbelio.Framework.Modules;

/// <summary>
/// A module of the build: listed in the build's LorroVelBundle, tuned by its properties, and
/// started once at app start when enabled.
/// </summary>
[Serializable]
public class LorroVel
{
    public LorroVelProperty enabled = new LorroVelProperty("enabled", true);

    public virtual void AtStartApp()
    {
    }
}
