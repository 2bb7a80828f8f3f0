using Jalbelio.Base;
using Jalbelio.Events;
using UnityEngine;

/// <summary>
/// Plays the game's sound effects through its AudioSource and keeps the sound-effects setting in
/// prefs (on by default). A scene component: it announces itself as the sticky provider at Awake.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class SoundManager : MHBehaviour
{
	public const string SoundEffectsPrefKey = "sound_effects_setting";

	public string buttonClickSoundPath = "Sounds/ButtonClick";

	AudioSource audioSource;

	void Awake()
	{
		audioSource = GetComponent<AudioSource>();
		eventBus.AddListener<SoundChannel.SetSoundEffectsSetting>(this, e => MHPlayerPrefs.SetPref(PrefType.BOOL, SoundEffectsPrefKey, e.setting));
		eventBus.AddListener<SoundChannel.ButtonClickSoundEvent>(this, e => PlaySoundEffect(buttonClickSoundPath));
		eventBus.Publish(new StickyChannel.ProviderRequestAsync<SoundManager>(this));
	}

	void OnDestroy()
	{
		eventBus.RemoveAllListeners(this);
	}

	public bool GetSoundEffectsSetting()
	{
		return (bool)MHPlayerPrefs.GetPref(PrefType.BOOL, SoundEffectsPrefKey, true);
	}

	void PlaySoundEffect(string path)
	{
		if (GetSoundEffectsSetting())
		{
			audioSource.PlayOneShot(Resources.Load<AudioClip>(path));
		}
	}
}
