using UnityEngine;

/// <summary>
/// The close button of a modal, on the object named CloseModalButton; a view that must not be
/// left (the shop's open help bubble) disables it for a while.
/// </summary>
public class ModalCloseButton : MonoBehaviour
{
}
