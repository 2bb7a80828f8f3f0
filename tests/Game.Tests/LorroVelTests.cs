/*
 * Tests LorroVelBundle parsing: a module is found by its class name under "modules", its JSON keys
 * set the properties they name, and unnamed properties keep their defaults. A module missing from
 * the JSON gives null. The second test loads the build's bundle and reads a module through
 * MHModel.
 */
using Xunit;

public class LorroVelTests
{
    [Fact]
    public void TheBundleSetsThePropertiesItNamesByKeyAndKeepsTheOtherDefaults()
    {
        LorroVelBundle bundle = LorroVelBundle.Parse(
            "{ \"BundleSlug\": \"test\", \"modules\": { \"OnlineUsersLorroVel\": { \"min_users\": 5, \"interval2\": 7, \"enabled\": false }, \"BackButtonLorroVel\": {} } }");

        OnlineUsersLorroVel online = bundle.GetLorroVel<OnlineUsersLorroVel>();
        Assert.Equal("test", bundle.BundleSlug);
        Assert.Equal(5, online.min_users.AsInt);
        // The key "interval2" sets interval_2_start_hour, so keys do not have to match the
        // property names.
        Assert.Equal(7, online.interval_2_start_hour.AsInt);
        Assert.Equal(2400, online.max_users.AsInt);
        Assert.False(online.enabled.AsBool);
        // An empty module object still builds the module with its default enabled value of true.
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
