using System;
using System.IO;
using Jalbelio.Events;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

public class SoundTests
{
    /// <summary>
    /// What the game writes to the console while the action runs.
    /// </summary>
    public static string Logged(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try { action(); }
        finally { Console.SetOut(console); }
        return log.ToString();
    }

    static SoundManager StartSoundManager()
    {
        EventBus.Instance.ClearAllEventListeners();
        return new GameObject("SoundManager").AddComponent<SoundManager>();
    }

    [Fact]
    public void AButtonClickPlaysTheClickSoundOnlyWhileSoundIsOnAndTheButtonInteractable()
    {
        PlayerLoop.Reset();
        StartSoundManager();
        GameObject go = new GameObject("Button");
        go.AddComponent<ButtonClickSound>();
        PlayerLoop.Tick(PlayerLoop.FrameSeconds);
        Assert.Contains("[audio] ButtonClick", Logged(() => Pointer.Tap(go)));

        PlayerLoop.Run(0.5f);
        go.GetComponent<Button>().interactable = false;
        Assert.DoesNotContain("[audio]", Logged(() => Pointer.Tap(go)));

        PlayerLoop.Run(0.5f);
        go.GetComponent<Button>().interactable = true;
        EventBus.Instance.Publish(new SoundChannel.SetSoundEffectsSetting(false));
        Assert.DoesNotContain("[audio]", Logged(() => Pointer.Tap(go)));
    }
}
