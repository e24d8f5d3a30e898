// Stand-in for UnityEngine.Object (Unity engine): names, Destroy, Instantiate (clones the whole GameObject tree), Find*, the destroyed == null rule.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		static int s_NextId;

		int m_InstanceID = ++s_NextId;
		string m_Name = "";
		// Destroy 済み（Unity と同じく == null が真になる）
		internal bool destroyed;

		public virtual string name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		public int GetInstanceID() => m_InstanceID;

		public override string ToString() => destroyed ? "null" : name + " (" + GetType().FullName + ")";
		public override bool Equals(object o) => o is Object other ? this == other : o == null && destroyed;
		public override int GetHashCode() => m_InstanceID;

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = a is null || a.destroyed;
			bool bNull = b is null || b.destroyed;
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => o != null;

		// ---- 破棄 ----

		// フレームの終わり（t 秒後ならその時刻の後のフレームの終わり）に破棄する
		public static void Destroy(Object obj, float t)
		{
			if (obj is null)
			{
				return;
			}
			EngineHost.QueueDestroy(obj, t);
		}
		public static void Destroy(Object obj) => Destroy(obj, 0f);

		public static void DestroyImmediate(Object obj) => EngineHost.DestroyNow(obj);
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => EngineHost.DestroyNow(obj);

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go is null)
			{
				return;
			}
			// Unity と同じく根だけが残る (子なら警告して何もしない)
			if (!(go.transform.parent is null))
			{
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
				return;
			}
			go.dontDestroy = true;
		}

		// ---- 検索 ----

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T), false);
		public static T FindObjectOfType<T>(bool includeInactive) where T : Object => (T)FindObjectOfType(typeof(T), includeInactive);
		public static Object FindObjectOfType(Type type) => FindObjectOfType(type, false);
		public static Object FindObjectOfType(Type type, bool includeInactive) => Found(type, includeInactive).FirstOrDefault();

		public static T[] FindObjectsOfType<T>() where T : Object => Found(typeof(T), false).Cast<T>().ToArray();
		public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object => Found(typeof(T), includeInactive).Cast<T>().ToArray();
		public static Object[] FindObjectsOfType(Type type) => Found(type, false).ToArray();

		// シーンのオブジェクト（既定では有効なものだけ）の中からその型のもの
		static IEnumerable<Object> Found(Type type, bool includeInactive)
		{
			foreach (GameObject go in EngineHost.SceneObjects)
			{
				if (!includeInactive && !go.activeInHierarchy)
				{
					continue;
				}
				if (type.IsInstanceOfType(go))
				{
					yield return go;
					// A GameObject that matches the type is returned without its components, so a
					// search for Object type gives only GameObjects here, while Unity's search for
					// Object also returns components.
					continue;
				}
				foreach (Component c in go.components.ToArray())
				{
					if (type.IsInstanceOfType(c))
					{
						yield return c;
					}
				}
			}
		}

		// ---- 複製 ----

		public static Object Instantiate(Object original) => Clone(original, null, false, null, null);
		public static Object Instantiate(Object original, Transform parent) => Clone(original, parent, false, null, null);
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Clone(original, parent, instantiateInWorldSpace, null, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, null, true, position, rotation);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Clone(original, parent, true, position, rotation);

		public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false, null, null);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false, null, null);
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Clone(original, parent, worldPositionStays, null, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, null, true, position, rotation);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Clone(original, parent, true, position, rotation);

		static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
		{
			if (original == null)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source is null)
			{
				// アセット（Material など）は浅い複製
				var copy = (Object)s_MemberwiseClone.Invoke(original, null);
				copy.m_InstanceID = ++s_NextId;
				copy.name = original.name + "(Clone)";
				return copy;
			}

			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root;
			EngineHost.building++;
			try
			{
				root = CloneTree(source, map);
				foreach (var pair in map.ToArray())
				{
					if (pair.Key is Component from && !(from is Transform))
					{
						CopyFields(from, (Component)pair.Value, map);
					}
				}
				root.name = source.name + "(Clone)";
				Transform t = root.transform;
				if (position.HasValue)
				{
					if (!(parent is null))
					{
						t.SetParent(parent, false);
					}
					t.position = position.Value;
					t.rotation = rotation.Value;
				}
				else if (!(parent is null))
				{
					t.SetParent(parent, false);
					if (worldStays)
					{
						// With worldStays true only position and rotation are carried over here
						// and localScale stays as copied, while Unity also adjusts the scale so
						// the world scale is kept under the new parent.
						t.position = source.transform.position;
						t.rotation = source.transform.rotation;
					}
				}
			}
			finally
			{
				EngineHost.building--;
			}
			// 木ができてから Awake / OnEnable
			EngineHost.Refresh(root);
			return original is Component ? (Object)map[original] : root;
		}

		static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
		{
			var go = new GameObject(source.name);
			go.tag = source.tag;
			go.layer = source.layer;
			go.activeSelfRaw = source.activeSelf;
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
			{
				if (!(c is Transform))
				{
					map[c] = go.AddComponent(c.GetType());
				}
			}
			foreach (Transform child in source.transform.children)
			{
				GameObject copy = CloneTree(child.gameObject, map);
				copy.transform.SetParent(go.transform, false);
			}
			return go;
		}

		// エンジンの芯の型（Object, Component, Behaviour, MonoBehaviour, Transform）のフィールドは写さない
		static bool IsCoreType(Type t) => t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform);

		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static void CopyFields(Component from, Component to, Dictionary<object, object> map)
		{
			if (from is Behaviour b)
			{
				((Behaviour)to).m_Enabled = b.m_Enabled;
			}
			for (Type t = from.GetType(); t != null && !IsCoreType(t); t = t.BaseType)
			{
				// Every instance field, private or public, is copied here as Copies allows, while
				// Unity's Instantiate copies only serialized fields (public or marked
				// SerializeField, not NonSerialized) and leaves the rest at the clone's initial
				// values.
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					if (Copies(f.GetValue(from)))
					{
						f.SetValue(to, Remap(f.GetValue(from), map));
					}
				}
			}
		}

		// Unity が写さない値（デリゲート、Dictionary など直列化されない参照）は複製側の初期値のままにする
		static bool Copies(object value)
		{
			if (value == null || value is string || value is Object || value.GetType().IsValueType)
			{
				return true;
			}
			if (value is Delegate)
			{
				return false;
			}
			return value is Array || IsList(value.GetType()) || IsSerializableClass(value.GetType());
		}

		static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
		static bool IsSerializableClass(Type t) => t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System") && !typeof(Delegate).IsAssignableFrom(t);

		// 木の中を指す参照は複製へ付け替え、配列・List・[Serializable] のクラスは中身ごと写す
		static object Remap(object value, Dictionary<object, object> map)
		{
			if (value == null || value is string || value.GetType().IsValueType)
			{
				return value;
			}
			// The map keeps one array, List or Serializable object shared when several fields
			// point to it, while Unity's serializer gives each field its own copy; a null field of
			// such a class also stays null here.
			if (map.TryGetValue(value, out object mapped))
			{
				return mapped;
			}
			if (value is Object)
			{
				return value;
			}
			if (value is Array array)
			{
				var copy = (Array)array.Clone();
				map[value] = copy;
				for (int i = 0; i < copy.Length; i++)
				{
					object item = copy.GetValue(i);
					if (item != null && !(item is string) && !item.GetType().IsValueType)
					{
						copy.SetValue(Copies(item) ? Remap(item, map) : item, i);
					}
				}
				return copy;
			}
			if (IsList(value.GetType()))
			{
				var list = (IList)Activator.CreateInstance(value.GetType());
				map[value] = list;
				foreach (object item in (IList)value)
				{
					list.Add(Copies(item) ? Remap(item, map) : item);
				}
				return list;
			}
			if (IsSerializableClass(value.GetType()))
			{
				// 初期化子の値を持つ新しいものに、写す値だけを入れる
				Type type = value.GetType();
				object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
					? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
				map[value] = copy;
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(Fields))
					{
						object v = f.GetValue(value);
						if (Copies(v))
						{
							f.SetValue(copy, Remap(v, map));
						}
					}
				}
				return copy;
			}
			return value;
		}
	}
}
