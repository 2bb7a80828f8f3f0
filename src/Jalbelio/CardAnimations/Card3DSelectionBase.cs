using UnityEngine;

namespace Jalbelio.CardAnimations
{
	/// <summary>
	/// With this attribute, a click in the Scene view selects this object instead of its child
	/// meshes.
	/// </summary>
	[SelectionBase]
	public class Card3DSelectionBase : MonoBehaviour
	{
		/*
		This component can be used to better select Card3D gameobjects in inspector.
		*/
	}
}
