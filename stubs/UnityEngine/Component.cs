// Stand-in for UnityEngine.Component and UnityEngine.Behaviour (Unity engine): the owning GameObject, component lookups, enabled -> OnEnable/OnDisable.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		// Awake を呼んだ（またはメッセージを受けない部品が有効になった）
		internal bool awoken;

		public Component()
		{
			// AddComponent の中で作られたなら、コンストラクタの中でも gameObject が使える
			gameObject = EngineHost.constructingOwner;
			EngineHost.constructingOwner = null;
		}

		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;

		public override string name
		{
			get { return gameObject is null ? base.name : gameObject.name; }
			set
			{
				if (gameObject is null)
				{
					base.name = value;
				}
				else
				{
					gameObject.name = value;
				}
			}
		}

		public string tag
		{
			get { return gameObject.tag; }
			set { gameObject.tag = value; }
		}
		public bool CompareTag(string tag) => gameObject.tag == tag;

		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public Component GetComponent(Type type) => gameObject.GetComponent(type);
		public T[] GetComponents<T>() => gameObject.GetComponents<T>();
		public Component[] GetComponents(Type type) => gameObject.GetComponents(type);
		public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
		public T GetComponentInChildren<T>(bool includeInactive) => gameObject.GetComponentInChildren<T>(includeInactive);
		public Component GetComponentInChildren(Type type) => gameObject.GetComponentInChildren(type);
		public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObject.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
		public T[] GetComponentsInParent<T>(bool includeInactive = false) => gameObject.GetComponentsInParent<T>(includeInactive);

		public void SendMessage(string methodName) => gameObject.SendMessage(methodName);
		public void SendMessage(string methodName, object value) => gameObject.SendMessage(methodName, value);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => gameObject.SendMessage(methodName, value, options);
		public void SendMessage(string methodName, SendMessageOptions options) => gameObject.SendMessage(methodName, options);
		public void BroadcastMessage(string methodName) => gameObject.BroadcastMessage(methodName);
		public void BroadcastMessage(string methodName, object parameter) => gameObject.BroadcastMessage(methodName, parameter);
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) => gameObject.BroadcastMessage(methodName, parameter, options);
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;
		// OnEnable を送って OnDisable をまだ送っていない
		internal bool onEnableSent;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
				{
					return;
				}
				m_Enabled = value;
				if (!destroyed && !(gameObject is null))
				{
					EngineHost.RefreshOne(gameObject);
				}
			}
		}

		public bool isActiveAndEnabled => m_Enabled && !(gameObject is null) && gameObject.Live;
	}
}
