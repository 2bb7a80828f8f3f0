/*
 * Half a second after it is constructed, publishes a request on the event bus to attach the volume
 * toggle prefab to the popup screen; a DOTween sequence holds the delay, so the constructor
 * returns at once.
 */
using Jalbelio.Base;
using DG.Tweening;

using static Jalbelio.Navigation.Manager;
using SlotChannel;
using Jalbelio.Events;

namespace AlraVex
{
    public class SoundToggleManager : MHModel
    {
        public SoundToggleManager()
        {
            Sequence sequence = DOTween.Sequence();
            
            sequence.AppendInterval(0.5f);
            sequence.AppendCallback(AttachVolumePrefab);
            
            sequence.Play();
        }

        void AttachVolumePrefab()
        {
            EventBus.Instance.Publish<ForceAttachGameObject>(new ForceAttachGameObject("slot_toggle_volume", ScreenType.Popup, "VolumeButton", "VolumeToggleParent", null));
        }
    }
}
