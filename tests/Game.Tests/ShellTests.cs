using System.Collections.Generic;
using Jalbelio;
using Jalbelio.Events;
using UnityEngine;
using UnityStandIn;
using Xunit;

public class ShellTests
{
    enum NotificationKind { CooldownCleared }

    [Fact]
    public void TextsComeFromTheStringsFileWithTheirValuesAndAKeyWithNoTextShowsTheKey()
    {
        Assert.Equal("Do you like Versus Klondike?", Language.Get("DO_YOU_LIKE",
            new Dictionary<string, string> { { "application_name", ConfigManager.ConfigMain.App_name } }));
        Assert.Equal("You", Language.Get("ANONYMOUS_PLAYER_NAME"));
        Assert.Equal("NO_SUCH_TEXT", Language.Get("NO_SUCH_TEXT"));
    }

    [Fact]
    public void AScheduledNotificationGoesToTheDeviceAndIsCancelledOnce()
    {
        PlayerLoop.Reset();
        EventBus.Instance.ClearAllEventListeners();
        new GameObject("NotificationsManager").AddComponent<NotificationsManager>();

        Assert.Contains("[notifications] scheduled 0 Versus Klondike: Your next tournament is ready!", SoundTests.Logged(() =>
            EventBus.Instance.Publish(new NotificationsChannel.ScheduleNotification(NotificationKind.CooldownCleared))));
        Assert.Contains("[notifications] cancelled 0", SoundTests.Logged(() =>
            EventBus.Instance.Publish(new NotificationsChannel.CancelNotification(NotificationKind.CooldownCleared))));
        Assert.DoesNotContain("[notifications]", SoundTests.Logged(() =>
            EventBus.Instance.Publish(new NotificationsChannel.CancelNotification(NotificationKind.CooldownCleared))));
    }

    [Fact]
    public void AtStartNobodyIsSignedInOnFacebookAndALoginAttemptIsRefused()
    {
        PlayerLoop.Reset();
        EventBus.Instance.ClearAllEventListeners();
        int refused = 0;
        FacebookChannel.SessionStart session = null;
        FacebookManager facebook = null;
        EventBus.Instance.AddListener<FacebookChannel.LoginFailed>(this, e => refused++);
        EventBus.Instance.AddListener<FacebookChannel.SessionStart>(this, e => session = e);

        LorroVelBundle.Load(null).StartApp();
        EventBus.Instance.AddListener<StickyChannel.ProviderRequestAsync<FacebookManager>>(this, e => facebook = e.instance);
        Assert.Equal(1, refused);
        Assert.False(session.connected);
        Assert.True(facebook.IsInitialized());
        Assert.False(facebook.isLoggedInAndHasData());

        facebook.Login();
        Assert.Equal(2, refused);
        Assert.Null(facebook.userData);
    }
}
