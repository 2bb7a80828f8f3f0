/*
 * Checks that button clicks play the click sound, which shows as console lines tagged [audio], and
 * that a disabled button or muted volume keeps the click silent.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static StartTests;

public class SoundTests
{
    /// <summary>
    /// What the game writes to the console while the action runs.
    /// </summary>
    public static string Logged(Action action)
    {
        // Console.Out is swapped for a string buffer and restored in finally, so even a throwing
        // action leaves the console as it was.
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try { action(); }
        finally { Console.SetOut(console); }
        return log.ToString();
    }

    [Fact]
    public void AButtonClickPlaysTheClickSoundOnlyWhileSoundIsOnAndTheButtonInteractable()
    {
        ToTheMainMenu();
        string menu = Screens + "MainMenuScreen/Content/MainMenuPrefab/";
        Assert.Contains("[audio] ButtonClick", Logged(() => Tap(menu + "ExtrasBtn")));

        Find(menu + "ExtrasBtn").GetComponent<Button>().interactable = false;
        Assert.DoesNotContain("[audio]", Logged(() => Tap(menu + "ExtrasBtn")));

        Find(menu + "ExtrasBtn").GetComponent<Button>().interactable = true;
        Tap("RootScreenContainer/MainCanvasContainerOverlayDarken/slot_toggle_volume/VolumeToggleParent/Toggle");
        Assert.DoesNotContain("[audio]", Logged(() => Tap(menu + "ExtrasBtn")));
    }
}
