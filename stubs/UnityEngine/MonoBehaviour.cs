// Stand-in for UnityEngine.MonoBehaviour (Unity engine): coroutines, Invoke/InvokeRepeating/CancelInvoke, print.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		// このビヘイビアが持つ動いているコルーチン
		internal List<Coroutine> running;

		public static void print(object message) => Debug.Log(message);

		// ---- コルーチン ----

		public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine, null);

		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = EngineHost.FindMessage(GetType(), methodName, value != null);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started (" + GetType().Name + ")");
				return null;
			}
			var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
			return Coroutines.Start(this, routine, methodName);
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null && ReferenceEquals(routine.owner, this))
			{
				Coroutines.Stop(routine);
			}
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine c in Running())
			{
				if (ReferenceEquals(c.routine, routine))
				{
					Coroutines.Stop(c);
				}
			}
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in Running())
			{
				if (c.methodName == methodName)
				{
					Coroutines.Stop(c);
				}
			}
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in Running())
			{
				Coroutines.Stop(c);
			}
		}

		Coroutine[] Running() => running == null ? new Coroutine[0] : running.ToArray();

		// ---- Invoke（時間はスケールのかかった時計） ----

		public void Invoke(string methodName, float time) => EngineHost.AddInvoke(this, methodName, time, -1f);

		public void InvokeRepeating(string methodName, float time, float repeatRate) => EngineHost.AddInvoke(this, methodName, time, repeatRate);

		public void CancelInvoke() => EngineHost.CancelInvoke(this, null);
		public void CancelInvoke(string methodName) => EngineHost.CancelInvoke(this, methodName);

		public bool IsInvoking() => EngineHost.IsInvoking(this, null);
		public bool IsInvoking(string methodName) => EngineHost.IsInvoking(this, methodName);
	}
}
