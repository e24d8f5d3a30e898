// Stand-in for UnityEngine.Resources and TextAsset (Unity engine): text files under AppContext.BaseDirectory/Resources, other assets from EngineHost.RegisterResource, else a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;

		public TextAsset() : this("") { }
		public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text); }
		internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

		public string text
		{
			get
			{
				// BOM は読み飛ばす
				int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
			}
		}
		public byte[] bytes => m_Bytes;
		public override string ToString() => text;
	}

	public static class Resources
	{
		// 絵などの無いアセットの代わり（パスと型ごとに同じものを返す。Reset で捨てる）
		static readonly Dictionary<(string, Type), Object> s_Placeholders = new Dictionary<(string, Type), Object>();

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

		public static Object Load(string path, Type type)
		{
			Object asset = EngineHost.RegisteredResource(path);
			if (asset != null)
			{
				if (type.IsInstanceOfType(asset))
				{
					return asset;
				}
				// プレハブの部品を型で取るとき
				if (asset is GameObject go && typeof(Component).IsAssignableFrom(type))
				{
					return go.GetComponent(type);
				}
				return null;
			}
			if (type == typeof(Object) || type == typeof(TextAsset))
			{
				TextAsset text = LoadText(path);
				if (text != null || type == typeof(TextAsset))
				{
					return text;
				}
			}
			// Any other missing asset yields a cached blank object of the requested type rather
			// than null, unlike Unity, which returns null; only abstract non-component types still
			// give null here.
			return Placeholder(path, type);
		}

		// Resources/ の下の path.* のファイル
		static TextAsset LoadText(string path)
		{
			string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir))
			{
				return null;
			}
			string file = Directory.GetFiles(dir, Path.GetFileName(full) + ".*")
				.Where(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(full)).OrderBy(f => f).FirstOrDefault();
			return file == null ? null : new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(full) };
		}

		// 型を言わない読み込みは、Image/ の下なら絵（Texture2D）、ほかはプレハブ（GameObject）とみなす
		static Object Placeholder(string path, Type type)
		{
			if (type == typeof(Object))
			{
				type = path.StartsWith("Image/") ? typeof(Texture2D) : typeof(GameObject);
			}
			if (s_Placeholders.TryGetValue((path, type), out Object cached) && cached != null)
			{
				return cached;
			}
			string name = path.Substring(path.LastIndexOf('/') + 1);
			Object made;
			if (type == typeof(GameObject))
			{
				made = EngineHost.NewPrefab(name);
			}
			else if (typeof(Component).IsAssignableFrom(type))
			{
				GameObject prefab = EngineHost.NewPrefab(name);
				made = prefab.AddComponent(type);
			}
			else if (type.IsAbstract)
			{
				return null;
			}
			else
			{
				made = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
					? (Object)Activator.CreateInstance(type, true) : (Object)RuntimeHelpers.GetUninitializedObject(type);
				made.name = name;
			}
			s_Placeholders[(path, type)] = made;
			return made;
		}

		internal static void ResetPlaceholders()
		{
			foreach (Object o in s_Placeholders.Values)
			{
				GameObject go = o as GameObject ?? (o as Component)?.gameObject;
				if (go is null)
				{
					o.destroyed = true;
				}
				else
				{
					EngineHost.DestroyNow(go);
				}
			}
			s_Placeholders.Clear();
			EngineHost.objects.RemoveAll(g => g.destroyed);
		}

		public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
		public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
		/// <summary>
		/// The request holds the asset already loaded when it is made, whereas Unity loads it in
		/// the background over later frames.
		/// </summary>
		public static ResourceRequest LoadAsync(string path, Type type) => new ResourceRequest { m_Asset = Load(path, type) };

		/// <summary>
		/// Unloads nothing, unlike Unity, which frees assets that are no longer referenced.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
	}
}
