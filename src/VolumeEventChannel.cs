/*
 * Event types for the volume button: SoundButtonOpened when the button slides in, and
 * SoundButtonPressed carrying whether a user toggle turned sound on or off; both derive from
 * VolumeEventChannel and share its channelName field.
 */
using UnityEngine;
using Jalbelio.Events;
 
public class VolumeEventChannel : GameEvent
{
    public string channelName = "TournamentChannel";

    public class SoundButtonOpened : VolumeEventChannel
	{
		

		public SoundButtonOpened()
		{

		}
	}

    public enum SoundButtonAction
    {
        soundOn,
        soundOff
    }

    public class SoundButtonPressed : VolumeEventChannel
    {

        public SoundButtonAction soundActionType { get; private set; }

        public SoundButtonPressed(VolumeEventChannel.SoundButtonAction actionType) 
        {
            soundActionType = actionType;
        }
    }
}
