using UnityEngine;

/// <summary>
/// Marks an object that a screen transition carried over from another canvas.
/// </summary>
public class NodeTransitionCommonElement : MonoBehaviour
{
}
