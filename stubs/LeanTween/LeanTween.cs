// Stand-in for LeanTween (tweening library), a working replacement: tweens advanced each frame by a hidden updater object, cancelled by GameObject.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LTDescr
{
	internal GameObject target;
	internal float time;
	internal float passed;
	internal Action<float> update;
	internal Action onComplete;

	public LTDescr setOnComplete(Action onComplete)
	{
		this.onComplete = onComplete;
		return this;
	}
}

public static class LeanTween
{
	private static readonly List<LTDescr> tweens = new List<LTDescr>();
	private static GameObject updater;

	public static LTDescr value(GameObject gameObject, Action<Color> callOnUpdate, Color from, Color to, float time)
	{
		return Add(gameObject, time, t => callOnUpdate(Color.Lerp(from, to, t)));
	}

	public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
	{
		return Add(gameObject, time, t => callOnUpdate(Mathf.Lerp(from, to, t)));
	}

	public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
	{
		Transform transform = gameObject.transform;
		// The start height is read at the call here; LeanTween reads it when the tween starts, on
		// its first update.
		float from = transform.localPosition.y;
		return Add(gameObject, time, t => transform.localPosition = new Vector3(transform.localPosition.x, Mathf.Lerp(from, to, t), transform.localPosition.z));
	}

	public static void cancel(GameObject gameObject)
	{
		cancel(gameObject, false);
	}

	/// <summary>Stops the object's tweens where they are; with callOnComplete their completion callbacks run.</summary>
	public static void cancel(GameObject gameObject, bool callOnComplete)
	{
		foreach (LTDescr tween in tweens.FindAll(t => t.target == gameObject))
		{
			tweens.Remove(tween);
			if (callOnComplete && tween.onComplete != null)
			{
				tween.onComplete();
			}
		}
	}

	private static LTDescr Add(GameObject gameObject, float time, Action<float> update)
	{
		if (updater == null)
		{
			// A fresh engine (or none yet): the old tweens went with their objects.
			tweens.Clear();
			updater = new GameObject("~LeanTween");
			UnityEngine.Object.DontDestroyOnLoad(updater);
			updater.AddComponent<Updater>();
		}
		LTDescr tween = new LTDescr { target = gameObject, time = time, update = update };
		tweens.Add(tween);
		return tween;
	}

	private class Updater : MonoBehaviour
	{
		private void Update()
		{
			foreach (LTDescr tween in tweens.ToArray())
			{
				if (tween.target == null)
				{
					tweens.Remove(tween);
					continue;
				}
				tween.passed += Time.deltaTime;
				float t = tween.time > 0f ? Mathf.Clamp01(tween.passed / tween.time) : 1f;
				tween.update(t);
				if (t >= 1f && tweens.Remove(tween) && tween.onComplete != null)
				{
					tween.onComplete();
				}
			}
		}
	}
}
