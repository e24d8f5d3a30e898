// Stand-in for Unity's coroutine machinery (UnityEngine.Coroutine, YieldInstruction, WaitForSeconds..., AsyncOperation): resumed by EngineHost each frame on the simulated clock.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		// 入れ子の IEnumerator（一番上が今動いているもの）
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		// 今待っているもの
		internal object waitFor;
		internal int yieldFrame;
		internal double resumeAt;
		internal int endOfFramePass;
		internal bool done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly double m_Until;
		public WaitForSecondsRealtime(float time) { waitTime = time; m_Until = Time.unscaledTimeAsDouble + time; }
		public float waitTime { get; set; }
		public override bool keepWaiting => Time.unscaledTimeAsDouble + EngineHost.Epsilon < m_Until;
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	// keepWaiting が真の間、1 フレームずつ待つ（入れ子の IEnumerator として動く）
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public virtual void Reset() { }
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> m_Predicate;
		public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
		public override bool keepWaiting => !m_Predicate();
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> m_Predicate;
		public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
		public override bool keepWaiting => m_Predicate();
	}

	// 読み込みはすぐ終わる（待つと次のフレームで戻る）
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone => true;
		public float progress => 1f;
		public bool allowSceneActivation { get; set; } = true;
		public int priority { get; set; }
	}

	public class ResourceRequest : AsyncOperation
	{
		internal Object m_Asset;
		public Object asset => m_Asset;
	}

	// コルーチンの実行（EngineHost がフレームごとに Tick を呼ぶ）
	internal static class Coroutines
	{
		internal static readonly List<Coroutine> all = new List<Coroutine>();
		internal static int endOfFramePass;

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null)
			{
				return null;
			}
			if (!owner.gameObject.Live)
			{
				// Unity と同じく、無効なオブジェクトでは始まらない
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			c.stack.Push(routine);
			all.Add(c);
			(owner.running ??= new List<Coroutine>()).Add(c);
			Resume(c);
			return c;
		}

		internal static void Stop(Coroutine c)
		{
			c.done = true;
			c.owner.running?.Remove(c);
		}

		internal static void Clear()
		{
			foreach (Coroutine c in all)
			{
				c.done = true;
			}
			all.Clear();
			endOfFramePass = 0;
		}

		// 待ちが明けたものを進める（endOfFrame なら WaitForEndOfFrame を待つものだけ）
		internal static void Tick(bool endOfFrame)
		{
			if (endOfFrame)
			{
				endOfFramePass++;
			}
			foreach (Coroutine c in all.ToArray())
			{
				if (!c.done && Ready(c, endOfFrame))
				{
					Resume(c);
				}
			}
			all.RemoveAll(c => c.done);
		}

		static bool Ready(Coroutine c, bool endOfFrame)
		{
			object w = c.waitFor;
			if (w is WaitForEndOfFrame)
			{
				return endOfFrame && c.endOfFramePass < endOfFramePass;
			}
			if (endOfFrame)
			{
				return false;
			}
			if (w is Coroutine other)
			{
				return other.done;
			}
			if (Time.frameCount <= c.yieldFrame)
			{
				return false;
			}
			if (w is WaitForSeconds)
			{
				return Time.timeAsDouble + EngineHost.Epsilon >= c.resumeAt;
			}
			// WaitForFixedUpdate and any other yielded value, null included, reach this line and
			// resume on the next frame. Unity resumes WaitForFixedUpdate after the physics step
			// instead.
			return true;
		}

		// 次の yield まで進める
		static void Resume(Coroutine c)
		{
			while (!c.done)
			{
				IEnumerator top = c.stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					EngineHost.Fault(e);
					Stop(c);
					return;
				}
				if (c.done)
				{
					return;
				}
				if (!moved)
				{
					c.stack.Pop();
					if (c.stack.Count == 0)
					{
						Stop(c);
						// これを待っていたコルーチンは同じフレームで続く
						foreach (Coroutine waiting in all.ToArray())
						{
							if (!waiting.done && ReferenceEquals(waiting.waitFor, c))
							{
								Resume(waiting);
							}
						}
						return;
					}
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested)
				{
					c.stack.Push(nested);
					continue;
				}
				c.waitFor = y;
				c.yieldFrame = Time.frameCount;
				c.endOfFramePass = endOfFramePass;
				if (y is WaitForSeconds s)
				{
					c.resumeAt = Time.timeAsDouble + s.seconds;
				}
				return;
			}
		}
	}
}
