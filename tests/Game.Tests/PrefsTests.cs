using UnityStandIn;
using Xunit;

public class PrefsTests
{
    [Fact]
    public void TypedPrefsComeBackAsTheyWereStored()
    {
        PlayerLoop.Reset();
        Assert.Equal(4, (int)MHPlayerPrefs.GetPref(PrefType.INT, "n", 4));
        Assert.False(MHPlayerPrefs.HasKey("n"));

        MHPlayerPrefs.SetPref(PrefType.INT, "n", 9);
        MHPlayerPrefs.SetPref(PrefType.BOOL, "b", true);
        MHPlayerPrefs.SetPref(PrefType.STRING, "s", "text");
        MHPlayerPrefs.SetPref(PrefType.STRING_ARRAY, "a", new[] { "x", "y z" });

        Assert.Equal(9, (int)MHPlayerPrefs.GetPref(PrefType.INT, "n", 0));
        Assert.True((bool)MHPlayerPrefs.GetPref(PrefType.BOOL, "b", false));
        Assert.Equal("text", (string)MHPlayerPrefs.GetPref(PrefType.STRING, "s", null));
        Assert.Equal(new[] { "x", "y z" }, (string[])MHPlayerPrefs.GetPref(PrefType.STRING_ARRAY, "a", null));
        Assert.True(MHPlayerPrefs.HasKey("n"));
    }
}
