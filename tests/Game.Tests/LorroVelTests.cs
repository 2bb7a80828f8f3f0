using Jalbelio.Framework.Modules;
using Xunit;

public class LorroVelTests
{
    [Fact]
    public void PropertiesReadTheirValueAsTheTypeAsked()
    {
        Assert.Equal(3, new LorroVelProperty("k", 3).AsInt);
        Assert.Equal(2.5f, new LorroVelProperty("k", 2.5).AsFloat);
        Assert.True(new LorroVelProperty("k", true).AsBool);
        Assert.False(new LorroVelProperty("k", "false").AsBool);
        Assert.Equal("7", new LorroVelProperty("k", 7).AsString);
        Assert.Equal(new[] { "magic", "coins" }, new LorroVelProperty("k", "magic,coins,").AsStringArray(new[] { "," }));
    }

    [Fact]
    public void TheBundleSetsThePropertiesItNamesByKeyAndKeepsTheOtherDefaults()
    {
        LorroVelBundle bundle = LorroVelBundle.Parse(
            "{ \"BundleSlug\": \"test\", \"modules\": { \"OnlineUsersLorroVel\": { \"min_users\": 5, \"interval2\": 7, \"enabled\": false }, \"BackButtonLorroVel\": {} } }");

        OnlineUsersLorroVel online = bundle.GetLorroVel<OnlineUsersLorroVel>();
        Assert.Equal("test", bundle.BundleSlug);
        Assert.Equal(5, online.min_users.AsInt);
        Assert.Equal(7, online.interval_2_start_hour.AsInt);
        Assert.Equal(2400, online.max_users.AsInt);
        Assert.False(online.enabled.AsBool);
        Assert.True(bundle.GetLorroVel<BackButtonLorroVel>().enabled.AsBool);
        Assert.Null(bundle.GetLorroVel<BeingBehindLorroVel>());
    }

    [Fact]
    public void TheBuildBundleIsReadFromTheSettings()
    {
        Assert.Equal("default", LorroVelBundle.Load(null).BundleSlug);
        Assert.NotNull(Jalbelio.Base.MHModel.GetLorroVel<BackButtonLorroVel>());
    }
}
