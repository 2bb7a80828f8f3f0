using UnityEngine;
using DG.Tweening;

namespace AlraVex
{
	/// <summary>
	/// Pooled floating score number; it only returns itself to the pool after AtStartAnim has
	/// marked it used, so repeated releases do nothing.
	/// </summary>
	public class ScoringAnimationsNumber : Jalbelio.Base.MHBehaviour , IPoolRelease
	{
		bool used = false;

		/// <summary>
		/// The number's animation marks it used when it plays and sends it back to the pool when it
		/// ends.
		/// </summary>
		void Awake()
		{
			foreach (DOTweenAnimation a in GetComponentsInChildren<DOTweenAnimation>(true))
			{
				a.onPlay.AddListener(AtStartAnim);
				a.onComplete.AddListener(ReleaseObject);
			}
		}

		public void ReleaseObject()
		{
			if (gameObject == null)
				return;
			if (!used)
				return;
			used = false;
			gameObject.name = "ScoreAnimationNumber(outoforder)";
			PoolManager.ReleaseObject(gameObject);
			// Tweens are rewound after the object goes back to the pool so the next spawn starts
			// from the first frame.
			var anims = GetComponentsInChildren<DOTweenAnimation>(true);
			foreach (DOTweenAnimation a in anims)
			{
				if (a.tween != null)
				{
					a.tween.Rewind(true);
				}
			}
		}

		public void AtStartAnim()
		{
			used = true;
		}

		void OnDestroy()
		{			
			// Outside play mode the pool is not touched on destroy.
			if (Application.isPlaying)
			{
				ReleaseObject();
			}
		}
	}
}
