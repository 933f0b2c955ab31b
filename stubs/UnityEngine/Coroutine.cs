// Stand-in for the Unity engine's coroutines and the yield instructions they wait on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour Owner;
		internal readonly IEnumerator Root;
		private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		private object waitingOn;
		private int yieldFrame;
		private float yieldTime;
		private float yieldRealtime;
		internal bool Done;
		// Stopped (by StopCoroutine or its owner's end) rather than finished: as in the engine, a coroutine waiting
		// on it, or on one whose owner is destroyed, never goes on.
		internal bool Stopped;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Owner = owner;
			Root = routine;
			stack.Push(routine);
		}

		internal void Stop()
		{
			Done = Stopped = true;
		}

		/// <summary>True when what the coroutine last yielded lets it go on in this phase of the frame.</summary>
		internal bool Ready(bool endOfFrame)
		{
			if (Owner.destroyed || !Owner.gameObject.activeInHierarchy)
			{
				Done = Stopped = true;
				return false;
			}
			if (waitingOn is WaitForEndOfFrame)
			{
				return endOfFrame;
			}
			if (endOfFrame || Time.frameCount <= yieldFrame)
			{
				return false;
			}
			WaitForSeconds seconds = waitingOn as WaitForSeconds;
			if (seconds != null)
			{
				return Time.time - yieldTime >= seconds.Seconds - 1e-5f;
			}
			WaitForSecondsRealtime realtime = waitingOn as WaitForSecondsRealtime;
			if (realtime != null)
			{
				return Time.realtimeSinceStartup - yieldRealtime >= realtime.Seconds - 1e-5f;
			}
			CustomYieldInstruction custom = waitingOn as CustomYieldInstruction;
			if (custom != null)
			{
				return !custom.keepWaiting;
			}
			Coroutine other = waitingOn as Coroutine;
			if (other != null)
			{
				return other.Done && !other.Stopped && !other.Owner.destroyed;
			}
			AsyncOperation operation = waitingOn as AsyncOperation;
			if (operation != null)
			{
				return operation.isDone;
			}
			return true;
		}

		internal void Advance()
		{
			while (!Done && stack.Count > 0)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Done = true;
					return;
				}
				if (Done)
				{
					return;
				}
				if (!more)
				{
					stack.Pop();
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator)
				{
					stack.Push((IEnumerator)current);
					continue;
				}
				waitingOn = current;
				yieldFrame = Time.frameCount;
				yieldTime = Time.time;
				yieldRealtime = Time.realtimeSinceStartup;
				return;
			}
			Done = true;
			// As in the engine, a coroutine waiting on this one goes on at once.
			foreach (Coroutine waiter in Player.Coroutines.Where(c => c.waitingOn == this && !c.Done).ToList())
			{
				if (!waiter.Owner.destroyed && waiter.Owner.gameObject.activeInHierarchy)
				{
					waiter.Advance();
				}
			}
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float Seconds;

		public WaitForSeconds(float seconds)
		{
			Seconds = seconds;
		}
	}

	public abstract class CustomYieldInstruction
	{
		public abstract bool keepWaiting { get; }
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		internal readonly float Seconds;

		public WaitForSecondsRealtime(float time)
		{
			Seconds = time;
		}

		public override bool keepWaiting
		{
			get { return false; }
		}
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		private readonly Func<bool> predicate;

		public WaitUntil(Func<bool> predicate)
		{
			this.predicate = predicate;
		}

		public override bool keepWaiting
		{
			get { return !predicate(); }
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; } = true;
	}
}
