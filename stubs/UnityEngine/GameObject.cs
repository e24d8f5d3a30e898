// Stand-in for UnityEngine.GameObject (Unity engine): components, activation (Awake/OnEnable/OnDisable), Find, CreatePrimitive, SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfRaw = true;
		// プレハブ（アセット）の根: シーンに属さず、Awake も Update もされない
		internal bool asset;
		internal bool dontDestroy;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			EngineHost.constructingOwner = this;
			transform = new Transform();
			components.Add(transform);
			EngineHost.objects.Add(this);
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components)
			{
				AddComponent(t);
			}
		}

		public Transform transform { get; }
		public GameObject gameObject => this;
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		/// <summary>
		/// Any string can be set as the tag and is compared as-is; Unity rejects a tag that is not
		/// defined in the project's tag list with an error.
		/// </summary>
		public bool CompareTag(string tag) => this.tag == tag;

		// ---- 有効・無効 ----

		public bool activeSelf => activeSelfRaw;

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parentRaw)
				{
					if (!t.gameObject.activeSelfRaw)
					{
						return false;
					}
				}
				return !destroyed;
			}
		}

		// シーンにあって有効（メッセージを受ける）
		internal bool Live
		{
			get
			{
				if (destroyed)
				{
					return false;
				}
				for (Transform t = transform; ; t = t.parentRaw)
				{
					if (!t.gameObject.activeSelfRaw)
					{
						return false;
					}
					if (t.parentRaw is null)
					{
						return !t.gameObject.asset;
					}
				}
			}
		}

		internal bool IsAsset => transform.root.gameObject.asset;

		public void SetActive(bool value)
		{
			if (activeSelfRaw == value)
			{
				return;
			}
			activeSelfRaw = value;
			EngineHost.Refresh(this);
		}

		// ---- コンポーネント ----

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform))
			{
				return transform;
			}
			EngineHost.constructingOwner = this;
			var c = (Component)Activator.CreateInstance(type, true);
			EngineHost.constructingOwner = null;
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour mb)
			{
				EngineHost.behaviours.Add(mb);
			}
			EngineHost.RefreshOne(this);
			return c;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T>() => components.OfType<T>().ToArray();
		public Component[] GetComponents(Type type) => components.Where(type.IsInstanceOfType).ToArray();

		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
		// 自分は有効・無効によらず探す (Unity と同じ。無効な子は includeInactive のときだけ)
		public Component GetComponentInChildren(Type type, bool includeInactive) => GetComponent(type) ?? InChildren(type, includeInactive).FirstOrDefault();

		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => InChildren(typeof(T), includeInactive).Cast<T>().ToArray();
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => InChildren(type, includeInactive).ToArray();

		public T GetComponentInParent<T>() => GetComponentsInParent<T>(false).FirstOrDefault();
		public T[] GetComponentsInParent<T>(bool includeInactive = false) => InParents(typeof(T), includeInactive).Cast<T>().ToArray();

		// 深さ優先（自分から）。無効なオブジェクトは includeInactive のときだけ
		IEnumerable<Component> InChildren(Type type, bool includeInactive)
		{
			var found = new List<Component>();
			Collect(transform, type, includeInactive, found);
			return found;
		}

		static void Collect(Transform t, Type type, bool includeInactive, List<Component> found)
		{
			if (!includeInactive && !t.gameObject.activeInHierarchy)
			{
				return;
			}
			found.AddRange(t.gameObject.components.Where(type.IsInstanceOfType));
			foreach (Transform child in t.children)
			{
				Collect(child, type, includeInactive, found);
			}
		}

		IEnumerable<Component> InParents(Type type, bool includeInactive)
		{
			for (Transform t = transform; t != null; t = t.parentRaw)
			{
				if (!includeInactive && !t.gameObject.activeInHierarchy)
				{
					continue;
				}
				foreach (Component c in t.gameObject.components)
				{
					if (type.IsInstanceOfType(c))
					{
						yield return c;
					}
				}
			}
		}

		// ---- メッセージ ----

		public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
			{
				if (c is MonoBehaviour mb && !mb.destroyed)
				{
					received |= EngineHost.Send(mb, methodName, value, true);
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
			}
		}

		public void BroadcastMessage(string methodName) => BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
		public void BroadcastMessage(string methodName, object parameter) => BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
		public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			foreach (GameObject go in Tree())
			{
				if (go.activeInHierarchy)
				{
					go.SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
				}
			}
		}

		// 自分と子孫（前順）
		internal List<GameObject> Tree()
		{
			var list = new List<GameObject>();
			AddTree(transform, list);
			return list;
		}

		static void AddTree(Transform t, List<GameObject> list)
		{
			list.Add(t.gameObject);
			foreach (Transform child in t.children)
			{
				AddTree(child, list);
			}
		}

		// ---- 検索・生成 ----

		// 有効なシーンのオブジェクトを名前で。"a/b" は親子の並び、先頭の "/" は根から
		public static GameObject Find(string name)
		{
			if (name == null)
			{
				return null;
			}
			bool fromRoot = name.StartsWith("/");
			string[] path = name.Trim('/').Split('/');
			foreach (GameObject go in EngineHost.SceneObjects)
			{
				if (go.activeInHierarchy && Matches(go.transform, path, fromRoot))
				{
					return go;
				}
			}
			return null;
		}

		static bool Matches(Transform t, string[] path, bool fromRoot)
		{
			for (int i = path.Length - 1; i >= 0; i--, t = t.parentRaw)
			{
				if (t is null || t.name != path[i])
				{
					return false;
				}
			}
			return !fromRoot || t is null;
		}

		// 形は持たず、MeshRenderer と BoxCollider（大きさ 1）を付ける
		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			// Every primitive gets a BoxCollider and no MeshFilter here, while Unity adds a
			// MeshFilter and picks the collider by shape: a SphereCollider for Sphere, a
			// CapsuleCollider for Capsule and Cylinder, and a MeshCollider for Plane and Quad.
			var go = new GameObject(type.ToString());
			go.AddComponent<MeshRenderer>();
			go.AddComponent<BoxCollider>();
			return go;
		}
	}
}
