// Stand-in for the LeanTween tweening library (a working replacement): tweens run on a hidden object, advanced each frame; cancel by GameObject.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LeanTween : MonoBehaviour
{
	class Tween
	{
		public GameObject Target;
		public float Time;
		public float Elapsed;
		public Action<float> Apply;
	}

	static LeanTween runner;
	readonly List<Tween> tweens = new List<Tween>();

	public static void value(GameObject gameObject, Action<Color> callOnUpdate, Color from, Color to, float time)
	{
		Add(gameObject, time, t => callOnUpdate(Color.Lerp(from, to, t)));
	}

	public static void moveLocalY(GameObject gameObject, float to, float time)
	{
		float from = gameObject.transform.localPosition.y;
		Add(gameObject, time, t => gameObject.transform.localPosition.y = Mathf.Lerp(from, to, t));
	}

	public static void cancel(GameObject gameObject)
	{
		if (runner != null)
		{
			runner.tweens.RemoveAll(tween => tween.Target == gameObject);
		}
	}

	static void Add(GameObject target, float time, Action<float> apply)
	{
		if (runner == null)
		{
			GameObject go = new GameObject("LeanTween");
			DontDestroyOnLoad(go);
			runner = go.AddComponent<LeanTween>();
		}
		runner.tweens.Add(new Tween { Target = target, Time = time, Apply = apply });
	}

	void Update()
	{
		foreach (Tween tween in tweens.ToArray())
		{
			tween.Elapsed += UnityEngine.Time.deltaTime;
			float t = tween.Time > 0f ? Mathf.Clamp01(tween.Elapsed / tween.Time) : 1f;
			if (tween.Target != null)
			{
				tween.Apply(t);
			}
			if (t >= 1f || tween.Target == null)
			{
				tweens.Remove(tween);
			}
		}
	}
}
