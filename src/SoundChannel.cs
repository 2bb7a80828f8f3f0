/*
 * Defines the sound messages sent over the event bus. Each message is a nested class deriving from
 * SoundChannel, so all carry the same channelName and receivers tell them apart by type. The
 * toggles and the button click carry no data; the setting, volume, registration, play and stop
 * messages carry the values their constructors take.
 */
using UnityEngine;
using Jalbelio.Events;

public class SoundChannel : GameEvent
{
	public string channelName = "SoundChannel";

	public class ToggleAllSounds:SoundChannel{
	}
	
	public class ToggleSoundEffects:SoundChannel{
	}

	public class ToggleBackgroundMusic:SoundChannel{
	}

	public class SetSoundEffectsSetting:SoundChannel
	{
		public bool setting;

		public SetSoundEffectsSetting(bool setting)
		{
			this.setting = setting;
		}
	}
	
	public class SetBackgroundMusicSetting:SoundChannel
	{
		public bool setting;
		
		public SetBackgroundMusicSetting(bool setting)
		{
			this.setting = setting;
		}
	}
	
	public class SetMasterVolumeSetting:SoundChannel
	{
		public float newValue;
		
		public SetMasterVolumeSetting(float newValue)
		{
			this.newValue = newValue;
		}
	}

	public class RegisterSoundClip:SoundChannel
	{
		public string soundName;
		public string path;
		public string featureName;
		
		/// <summary>
		/// featureName stays null with this constructor.
		/// </summary>
		public RegisterSoundClip(string soundName, string path)
		{
			this.soundName = soundName;
			this.path = path;
		}
		
		public RegisterSoundClip(string soundName, string path, string featureName)
		{
			this.soundName = soundName;
			this.path = path;
			this.featureName = featureName;
		}
	}
	
	public class ButtonClickSoundEvent:SoundChannel
	{
	}

	public class PlayAudioClip: SoundChannel{
		public string soundName;
		public bool loop;
		public float delay;
		public float volume = 1f;

		/// <summary>
		/// Plays once at full volume with no delay: loop stays false, delay 0 and volume 1.
		/// </summary>
		public PlayAudioClip(string clipName){
			soundName = clipName;
		}

		public PlayAudioClip(string clipName, float volume, bool loop, float delay ){
			this.soundName = clipName;
			this.volume = volume;
			this.loop = loop;
			this.delay = delay;
		}
	}
	
	public class StopAudioClip: SoundChannel{
		public string soundName;
		
		public StopAudioClip (string soundName){
			this.soundName = soundName;
		}
	}
}
