using Jalbelio.Events;
using Jalbelio.Navigation;
using UnityEngine;

namespace SlotChannel
{
    /// <summary>
    /// Runs on an attached object before the publish returns.
    /// </summary>
    public delegate void CustomModalSetup(GameObject go);

    /// <summary>
    /// Puts an instance of the prefab (from the pool unless pooled is false) into the slot of that
    /// name, looked for under parent when one is given.
    /// </summary>
    public class AttachPrefab : GameEvent
    {
        public string featureSlug;
        public string elementSlug;
        public string slotName;
        public CustomModalSetup callback;
        public GameObject parent;
        public bool pooled;

        public AttachPrefab(string featureSlug, string elementSlug, string slotName, CustomModalSetup callback = null, GameObject parent = null, bool pooled = true)
        {
            this.featureSlug = featureSlug;
            this.elementSlug = elementSlug;
            this.slotName = slotName;
            this.callback = callback;
            this.parent = parent;
            this.pooled = pooled;
        }
    }

    /// <summary>
    /// Like AttachPrefab, making the slot in the container of the screen type when it is missing.
    /// </summary>
    public class ForceAttachGameObject : GameEvent
    {
        public string slotName;
        public Manager.ScreenType screenType;
        public string featureSlug;
        public string elementSlug;
        public CustomModalSetup callback;

        public ForceAttachGameObject(string slotName, Manager.ScreenType screenType, string featureSlug, string elementSlug, CustomModalSetup callback = null)
        {
            this.slotName = slotName;
            this.screenType = screenType;
            this.featureSlug = featureSlug;
            this.elementSlug = elementSlug;
            this.callback = callback;
        }
    }

    /// <summary>
    /// Puts the insertable's object into the slot of that name.
    /// </summary>
    public class AttachGameObject : GameEvent
    {
        public Insertable insertable;
        public string slotName;

        public AttachGameObject(Insertable insertable, string slotName)
        {
            this.insertable = insertable;
            this.slotName = slotName;
        }
    }

    /// <summary>
    /// Empties the slot of that name, handing what it held back to the pool.
    /// </summary>
    public class DetachPrefab : GameEvent
    {
        public string slotName;

        public DetachPrefab(string slotName)
        {
            this.slotName = slotName;
        }
    }

    /// <summary>
    /// Something was put into the slot of that name.
    /// </summary>
    public class AfterAttach : GameEvent
    {
        public string parentSlotName;

        public AfterAttach(string parentSlotName)
        {
            this.parentSlotName = parentSlotName;
        }
    }

    /// <summary>
    /// The modal on top changed (null: none).
    /// </summary>
    public class CurrentModalChanged : GameEvent
    {
        public ModalViewModel modalVM;

        public CurrentModalChanged(ModalViewModel modalVM)
        {
            this.modalVM = modalVM;
        }
    }
}
