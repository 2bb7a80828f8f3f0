/*
 * On Start, collects every GridLayoutGroup in the scene and sets this object's anchored x to half
 * the first group's horizontal spacing, keeping its current y.
 */
namespace AlraVex {
	using DG.Tweening;
	using Jalbelio.Base;
	using UnityEngine;
	using UnityEngine.UI;

	[ExecuteInEditMode]
	public class AvatarCenterPlacement : LanmeLia {
		GridLayoutGroup[] gridGroups;

		void Start () {
			base.Start ();
			this.gridGroups = FindObjectsOfType<GridLayoutGroup>();
			this.SetAvatarPosition ();
		}

		void SetAvatarPosition () {
			// With no grid groups found, the position is left unchanged.
			if (this.gridGroups == null || this.gridGroups.Length == 0) {
				return;
			}
			RectTransform thisRectTransform = this.GetComponent <RectTransform> ();
			float spacing = this.gridGroups[0].spacing.x;
			// For example, a spacing.x of 20 gives x = 10.
			Vector3 offset = new Vector3 (spacing / 2, thisRectTransform.anchoredPosition.y);
			this.GetComponent <RectTransform> ().anchoredPosition = offset;
		}
	}
}
