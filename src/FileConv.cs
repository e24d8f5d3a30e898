/*
 * Turns an object graph into a Base64 string and back. ToString walks the value with Write to
 * build a JSON tree, then encodes its UTF-8 text. ToObject decodes that text and rebuilds the
 * value with Read, which needs the same declared type to interpret untyped nodes. Both recursions
 * branch in the same order: single values, arrays, dictionaries, lists, then field tables. Both
 * use the per-type field list cached by Fields, so the keys written are the keys read back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json.Nodes;

// オブジェクト <-> 保存用の文字列。
// 全フィールド (private・基底クラスも、[NonSerialized] とデリゲート・Unity オブジェクト参照は除く) を
// JSON にして Base64 で包む。値は文字列、配列・List・Dictionary は配列、クラス・構造体はフィールド名の表。
// 宣言と違う型の値は {"$type": 型名, "$v": 値}。
public static class FileConv
{
	static readonly CultureInfo INV = CultureInfo.InvariantCulture;
	/// <summary>
	/// Per-type field lists are built once and shared by all threads under a lock.
	/// </summary>
	static readonly Dictionary<Type, List<KeyValuePair<string, FieldInfo>>> s_fields = new Dictionary<Type, List<KeyValuePair<string, FieldInfo>>>();

	public static string ToString<T>(T _obj)
	{
		JsonNode node = Write(_obj, typeof(T));
		// A null root gives the JSON text null, which ToObject turns back into default(T).
		string json = (node == null) ? "null" : node.ToJsonString();
		return Convert.ToBase64String(Encoding.UTF8.GetBytes(json));
	}

	public static T ToObject<T>(string _str)
	{
		string json = Encoding.UTF8.GetString(Convert.FromBase64String(_str));
		object obj = Read(JsonNode.Parse(json), typeof(T));
		return (obj == null) ? default(T) : (T)obj;
	}

	static JsonNode Write(object _v, Type _declared)
	{
		if (_v == null)
		{
			return null;
		}
		Type t = _v.GetType();
		// A value whose runtime type differs from the declared type is wrapped with its
		// assembly-qualified type name; e.g. an int 5 in an object field becomes {"$type":
		// "System.Int32, ...", "$v": "5"}. A boxed int in an int? field is not wrapped because the
		// underlying type matches.
		if (t != _declared && t != Nullable.GetUnderlyingType(_declared))
		{
			return new JsonObject { ["$type"] = t.AssemblyQualifiedName, ["$v"] = Write(_v, t) };
		}
		if (IsValue(t))
		{
			return JsonValue.Create(ValueToString(_v, t));
		}
		if (t.IsArray)
		{
			JsonArray arr = new JsonArray();
			foreach (object e in (Array)_v)
			{
				arr.Add(Write(e, t.GetElementType()));
			}
			return arr;
		}
		// Dictionaries are tested before lists and stored as an array of [key, value] pairs, so
		// keys need not be strings.
		if (_v is IDictionary dic)
		{
			Type[] kv = ItemTypes(t, 2);
			JsonArray arr = new JsonArray();
			foreach (DictionaryEntry e in dic)
			{
				arr.Add(new JsonArray(Write(e.Key, kv[0]), Write(e.Value, kv[1])));
			}
			return arr;
		}
		if (_v is IList list)
		{
			Type et = ItemTypes(t, 1)[0];
			JsonArray arr = new JsonArray();
			foreach (object e in list)
			{
				arr.Add(Write(e, et));
			}
			return arr;
		}
		JsonObject obj = new JsonObject();
		// Fields holding null are written as JSON null, so the key stays present.
		foreach (KeyValuePair<string, FieldInfo> f in Fields(t))
		{
			obj[f.Key] = Write(f.Value.GetValue(_v), f.Value.FieldType);
		}
		return obj;
	}

	static object Read(JsonNode _n, Type _t)
	{
		if (_n == null)
		{
			return null;
		}
		if (_n is JsonObject typed && typed.ContainsKey("$type"))
		{
			// Throws if the named type cannot be loaded, instead of falling back to the declared
			// type.
			Type rt = Type.GetType(typed["$type"].GetValue<string>(), true);
			return Read(typed["$v"], rt);
		}
		// An int? target is read as int; a JSON null has already returned null above.
		Type t = Nullable.GetUnderlyingType(_t) ?? _t;
		if (IsValue(t))
		{
			return StringToValue(_n.GetValue<string>(), t);
		}
		if (t.IsArray)
		{
			JsonArray src = _n.AsArray();
			Type et = t.GetElementType();
			Array arr = Array.CreateInstance(et, src.Count);
			for (int i = 0; i < src.Count; i++)
			{
				arr.SetValue(Read(src[i], et), i);
			}
			return arr;
		}
		if (typeof(IDictionary).IsAssignableFrom(t))
		{
			Type[] kv = ItemTypes(t, 2);
			IDictionary dic = (IDictionary)New(t);
			foreach (JsonNode e in _n.AsArray())
			{
				dic[Read(e[0], kv[0])] = Read(e[1], kv[1]);
			}
			return dic;
		}
		if (typeof(IList).IsAssignableFrom(t))
		{
			Type et = ItemTypes(t, 1)[0];
			IList list = (IList)New(t);
			foreach (JsonNode e in _n.AsArray())
			{
				list.Add(Read(e, et));
			}
			return list;
		}
		object obj = New(t);
		JsonObject src_obj = _n.AsObject();
		foreach (KeyValuePair<string, FieldInfo> f in Fields(t))
		{
			// Keys missing from the JSON are skipped, so those fields keep what New gave them:
			// constructor defaults, or zero when no parameterless constructor exists.
			if (src_obj.TryGetPropertyValue(f.Key, out JsonNode v))
			{
				f.Value.SetValue(obj, Read(v, f.Value.FieldType));
			}
		}
		return obj;
	}

	// 文字列一つで表す値
	static bool IsValue(Type _t)
	{
		return _t.IsPrimitive || _t.IsEnum || _t == typeof(string) || _t == typeof(decimal)
			|| _t == typeof(DateTime) || _t == typeof(TimeSpan) || _t == typeof(Guid);
	}

	static string ValueToString(object _v, Type _t)
	{
		if (_t.IsEnum)
		{
			// Enums are stored as their underlying number, e.g. a member with value 2 as "2", so
			// renaming members does not change saved data.
			return Convert.ToString(Convert.ChangeType(_v, Enum.GetUnderlyingType(_t)), INV);
		}
		if (_t == typeof(DateTime))
		{
			// ToBinary keeps the DateTime Kind together with the ticks.
			return ((DateTime)_v).ToBinary().ToString(INV);
		}
		if (_t == typeof(TimeSpan))
		{
			return ((TimeSpan)_v).Ticks.ToString(INV);
		}
		// The invariant culture keeps the decimal point as '.', so 1.5 never becomes "1,5" on
		// other locales.
		return Convert.ToString(_v, INV);
	}

	static object StringToValue(string _s, Type _t)
	{
		if (_t.IsEnum)
		{
			return Enum.ToObject(_t, Convert.ChangeType(_s, Enum.GetUnderlyingType(_t), INV));
		}
		if (_t == typeof(DateTime))
		{
			return DateTime.FromBinary(long.Parse(_s, INV));
		}
		if (_t == typeof(TimeSpan))
		{
			return new TimeSpan(long.Parse(_s, INV));
		}
		if (_t == typeof(Guid))
		{
			return Guid.Parse(_s);
		}
		// Covers the remaining primitives, string and decimal; a string target comes back
		// unchanged.
		return Convert.ChangeType(_s, _t, INV);
	}

	// コレクションの要素の型 (List<T> の T、Dictionary<K,V> の K,V。非ジェネリックなら object)
	static Type[] ItemTypes(Type _t, int _n)
	{
		// Walks up the base types, so a class deriving from List<Foo> yields Foo, and
		// Dictionary<string,int> with _n 2 yields string and int.
		for (Type c = _t; c != null; c = c.BaseType)
		{
			if (c.IsGenericType && c.GetGenericArguments().Length == _n)
			{
				return c.GetGenericArguments();
			}
		}
		return (_n == 1) ? new[] { typeof(object) } : new[] { typeof(object), typeof(object) };
	}

	// 引数なしのコンストラクタがあれば使う (初期値が入る)、無ければ空のまま作る
	static object New(Type _t)
	{
		// The true flag lets Activator call a non-public parameterless constructor.
		if (_t.IsValueType || _t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
		{
			return Activator.CreateInstance(_t, true);
		}
		// Creates the object without running any constructor or field initializer.
		return RuntimeHelpers.GetUninitializedObject(_t);
	}

	// 保存するフィールド。基底クラスと同じ名前のものは "クラス名.名前"
	static List<KeyValuePair<string, FieldInfo>> Fields(Type _t)
	{
		lock (s_fields)
		{
			if (s_fields.TryGetValue(_t, out List<KeyValuePair<string, FieldInfo>> cached))
			{
				return cached;
			}
			List<KeyValuePair<string, FieldInfo>> list = new List<KeyValuePair<string, FieldInfo>>();
			HashSet<string> names = new HashSet<string>();
			// The walk starts at the most derived type, so its fields keep plain names, and a base
			// field with the same name, say hp in class Base, is keyed "Base.hp".
			for (Type c = _t; c != null && c != typeof(object) && c != typeof(ValueType); c = c.BaseType)
			{
				foreach (FieldInfo f in c.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Skipped fields are neither written nor read; when reading, they keep the
					// values New gave them.
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.FieldType.IsPointer
						|| typeof(Delegate).IsAssignableFrom(f.FieldType)
						|| typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType))
					{
						continue;
					}
					list.Add(new KeyValuePair<string, FieldInfo>(names.Add(f.Name) ? f.Name : c.Name + "." + f.Name, f));
				}
			}
			s_fields[_t] = list;
			return list;
		}
	}
}
