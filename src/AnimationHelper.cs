/*
 * Finds every DOTweenAnimation on a root and its active descendants, then restarts or kills only
 * those whose id matches. The single-id kill wraps its id in a list and calls the list version.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Starts or kills the DOTween animations under a GameObject whose id matches.
/// </summary>
public static class AnimationHelper
{
	public static void StartAllAnimationsInChildren(GameObject root, string id)
	{
		// GetComponentsInChildren without true skips inactive objects, so animations on disabled
		// children are left untouched.
		foreach (DOTweenAnimation animation in root.GetComponentsInChildren<DOTweenAnimation>())
		{
			if (animation.id == id)
			{
				// DORestart plays from the beginning whether the tween is running, paused or
				// complete.
				animation.DORestart();
			}
		}
	}

	public static void KillDOTweenAnimationsInChildren(GameObject root, string id)
	{
		KillDOTweenAnimationsInChildren(root, new List<string> { id });
	}

	public static void KillDOTweenAnimationsInChildren(GameObject root, List<string> ids)
	{
		foreach (DOTweenAnimation animation in root.GetComponentsInChildren<DOTweenAnimation>())
		{
			// Contains uses string equality; an empty list kills nothing.
			if (ids.Contains(animation.id))
			{
				animation.DOKill();
			}
		}
	}
}
