using UnityEngine;

namespace Jalbelio.Modals
{
    /// <summary>
    /// On the root of a modal's prefab: the modal view that holds it.
    /// </summary>
    public class ModalInsertable : Insertable
    {
        [HideInInspector] public ModalViewModel modalView;
    }
}
