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

    static SimpleVolumeButton AddVolumeButton()
    {
        GameObject go = new GameObject("VolumeButton");
        SimpleVolumeButton button = go.AddComponent<SimpleVolumeButton>();
        button.soundOnGO = new GameObject("SoundOn");
        button.soundOffGO = new GameObject("SoundOff");
        button.text = go.AddComponent<Text>();
        PlayerLoop.Tick(PlayerLoop.FrameSeconds);
        return button;
    }

    [Fact]
    public void SoundIsOnByDefaultAndTheVolumeButtonsChoiceIsKeptForTheNextStart()
    {
        PlayerLoop.Reset();
        SoundManager sound = StartSoundManager();
        SimpleVolumeButton button = AddVolumeButton();
        Assert.True(sound.GetSoundEffectsSetting());
        Assert.Equal("Sound on", button.text.text);

        Pointer.Tap(button.gameObject);
        Assert.Equal("Sound off", button.text.text);
        Assert.True(button.soundOffGO.activeSelf && !button.soundOnGO.activeSelf);
        Assert.Contains("\"" + SoundManager.SoundEffectsPrefKey + "\": 0", File.ReadAllText(PlayerLoop.PlayerPrefsFile));

        UnityEngine.Object.Destroy(sound.gameObject);
        UnityEngine.Object.Destroy(button.gameObject);
        PlayerLoop.Tick(PlayerLoop.FrameSeconds);
        sound = StartSoundManager();
        button = AddVolumeButton();
        Assert.False(sound.GetSoundEffectsSetting());
        Assert.Equal("Sound off", button.text.text);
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
