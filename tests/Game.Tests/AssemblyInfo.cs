using System.Reflection;
using Xunit;

// The game runs in one scene with app-wide singletons, as under Unity: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: FreshCatalogs]

/// <summary>
/// Each test starts the game as a new launch would: the store's catalog and the magic and coins
/// packages, made once a process from the first build started, are made again from its own build.
/// </summary>
public class FreshCatalogs : Xunit.Sdk.BeforeAfterTestAttribute
{
    public override void Before(MethodInfo methodUnderTest)
    {
        BindingFlags privateStatic = BindingFlags.NonPublic | BindingFlags.Static;
        typeof(SoomlaCurrencyAssets).GetField("_instance", privateStatic).SetValue(null, null);
        typeof(MHIAP.DefaultMagicPackages).GetField("instance", privateStatic).SetValue(null, null);
        typeof(MHIAP.DefaultCoinsPackages).GetField("instance", privateStatic).SetValue(null, null);
    }
}
