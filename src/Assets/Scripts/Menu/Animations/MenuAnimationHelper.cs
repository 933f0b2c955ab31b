using System;
using UnityEngine;

namespace Assets.Scripts.Menu.Animations
{
	/// <summary>
	/// Brings menu objects in and out by growing them to their full size or shrinking them away.
	/// </summary>
	public static class MenuAnimationHelper
	{
		public const float AnimationTime = 0.15f;

		public const float HiddenScale = 0.9f;

		public static void CancelAndAnimateIn(GameObject go)
		{
			LeanTween.cancel(go);
			Transform transform = go.transform;
			LeanTween.value(go, s => transform.localScale = Vector3.one * s, HiddenScale, 1f, AnimationTime).setOnComplete(delegate
			{
				transform.localScale = Vector3.one;
			});
		}

		/// <summary>
		/// Shrinks the object, then puts its size back and calls onComplete (which usually hides it).
		/// </summary>
		public static void CancelAndAnimateOut(GameObject go, Action onComplete)
		{
			LeanTween.cancel(go);
			Transform transform = go.transform;
			LeanTween.value(go, s => transform.localScale = Vector3.one * s, 1f, HiddenScale, AnimationTime).setOnComplete(delegate
			{
				transform.localScale = Vector3.one;
				onComplete();
			});
		}

		/// <summary>
		/// Ends the object's running animation at once, as if it had run to its end.
		/// </summary>
		public static void CancelAndCompleteAnimations(GameObject go)
		{
			LeanTween.cancel(go, true);
		}
	}
}
