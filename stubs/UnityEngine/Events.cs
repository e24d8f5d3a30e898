// Stand-in for UnityEngine.Events (Unity engine): UnityAction delegates and UnityEvent with runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	// 登録された順に呼ぶ（途中で登録が変わっても、呼び始めた時の並びで）
	[Serializable]
	public abstract class UnityEventBase
	{
		/// <summary>
		/// Only listeners added at runtime are kept here; Unity's UnityEvent also calls persistent
		/// listeners set in the inspector, which this stub never has.
		/// </summary>
		readonly List<Delegate> m_Listeners = new List<Delegate>();

		protected void Add(Delegate d) => m_Listeners.Add(d);
		protected void Remove(Delegate d) => m_Listeners.Remove(d);
		protected Delegate[] Listeners => m_Listeners.ToArray();
		public void RemoveAllListeners() => m_Listeners.Clear();
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) => Add(call);
		public void RemoveListener(UnityAction call) => Remove(call);
		public void Invoke()
		{
			foreach (UnityAction a in Listeners)
			{
				a();
			}
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) => Add(call);
		public void RemoveListener(UnityAction<T0> call) => Remove(call);
		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> a in Listeners)
			{
				a(arg0);
			}
		}
	}

	[Serializable]
	public class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1> call) => Add(call);
		public void RemoveListener(UnityAction<T0, T1> call) => Remove(call);
		public void Invoke(T0 arg0, T1 arg1)
		{
			foreach (UnityAction<T0, T1> a in Listeners)
			{
				a(arg0, arg1);
			}
		}
	}
}
