// Stand-in for the NCMB SDK (NIFCLOUD mobile backend, Unity): the "server" side, rows by class name in one JSON file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace NCMB
{
	// ファイルは {"クラス名": [行, ...]}。行のキー objectId / createDate / updateDate はサーバーが付ける。
	// 日時は {"__type":"Date","iso":"yyyy-MM-ddTHH:mm:ss.fffZ"}（NCMB の REST と同じ形）。
	// 検索・保存のたびにファイルから読み直すので、同じ GAME_STORE を使う複数のプレイヤー（プロセス）で共有できる。
	internal static class NCMBStore
	{
		private const string DateFormat = "yyyy-MM-dd'T'HH:mm:ss.fff'Z'";
		private static readonly JsonSerializerOptions WriteOptions = new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		// GAME_STORE、なければ GAME_SAVE_DIR（既定 ./save）の ncmb.json
		public static string StorePath
		{
			get
			{
				string store = Environment.GetEnvironmentVariable("GAME_STORE");
				if (!string.IsNullOrEmpty(store))
				{
					return store;
				}
				string dir = Environment.GetEnvironmentVariable("GAME_SAVE_DIR");
				return Path.Combine(string.IsNullOrEmpty(dir) ? "./save" : dir, "ncmb.json");
			}
		}

		public static List<Dictionary<string, object>> Load(string className)
		{
			using (Lock())
			{
				Dictionary<string, List<Dictionary<string, object>>> store = ReadAll();
				List<Dictionary<string, object>> rows;
				return store.TryGetValue(className, out rows) ? rows : new List<Dictionary<string, object>>();
			}
		}

		// 新しい行は作り、既存の行には変更だけを当てる
		public static void Save(NCMBObject obj)
		{
			DateTime now = DateTime.UtcNow;
			// The time is cut to whole milliseconds, the precision DateFormat keeps, so the
			// UpdateDate set on the object equals what a later load reads back.
			now = now.AddTicks(-(now.Ticks % TimeSpan.TicksPerMillisecond));
			using (Lock())
			{
				Dictionary<string, List<Dictionary<string, object>>> store = ReadAll();
				List<Dictionary<string, object>> rows;
				if (!store.TryGetValue(obj.ClassName, out rows))
				{
					rows = store[obj.ClassName] = new List<Dictionary<string, object>>();
				}
				Dictionary<string, object> row;
				if (obj.ObjectId == null)
				{
					row = new Dictionary<string, object>();
					row["objectId"] = NewId();
					row["createDate"] = now;
					rows.Add(row);
				}
				else
				{
					// An objectId with no matching row fails with E404001 and writes nothing,
					// because the exception leaves before WriteAll.
					row = rows.FirstOrDefault(r => Same(Get(r, "objectId"), obj.ObjectId));
					if (row == null)
					{
						throw new NCMBException("E404001", "No data available.");
					}
				}
				foreach (KeyValuePair<string, Func<object, object>> change in obj.changes)
				{
					row[change.Key] = change.Value(Get(row, change.Key));
				}
				row["updateDate"] = now;
				WriteAll(store);
				obj.ObjectId = (string)row["objectId"];
				obj.CreateDate = (DateTime?)Get(row, "createDate");
				obj.UpdateDate = now;
				obj.changes.Clear();
			}
		}

		public static NCMBObject ToObject(string className, Dictionary<string, object> row)
		{
			NCMBObject obj = new NCMBObject(className);
			foreach (KeyValuePair<string, object> kv in row)
			{
				switch (kv.Key)
				{
					case "objectId": obj.ObjectId = Convert.ToString(kv.Value); break;
					case "createDate": obj.CreateDate = kv.Value as DateTime?; break;
					case "updateDate": obj.UpdateDate = kv.Value as DateTime?; break;
					default: obj.data[kv.Key] = kv.Value; break;
				}
			}
			return obj;
		}

		// 値を保存できる形に: 整数は long、小数は double、リストは ArrayList、辞書は Dictionary<string, object>
		public static object Normalize(object value)
		{
			switch (value)
			{
				case null:
				case string _:
				case bool _:
				case DateTime _:
					return value;
				case Enum e:
					return Convert.ToInt64(e);
				case float _:
				case double _:
				case decimal _:
					return Convert.ToDouble(value, CultureInfo.InvariantCulture);
				case IConvertible c when c.GetTypeCode() >= TypeCode.SByte && c.GetTypeCode() <= TypeCode.UInt64:
					return Convert.ToInt64(value, CultureInfo.InvariantCulture);
				case IDictionary d:
					Dictionary<string, object> dict = new Dictionary<string, object>();
					foreach (DictionaryEntry entry in d)
					{
						dict[Convert.ToString(entry.Key, CultureInfo.InvariantCulture)] = Normalize(entry.Value);
					}
					return dict;
				case IEnumerable list:
					ArrayList array = new ArrayList();
					foreach (object item in list)
					{
						array.Add(Normalize(item));
					}
					return array;
				default:
					throw new NCMBException("E400000", "Unsupported value type: " + value.GetType().Name);
			}
		}

		public static object Add(object old, long amount)
		{
			// A long stays a long, and any other number turns into a double, so adding 1 to 2.5
			// gives 3.5.
			return old is long l ? l + amount : old == null ? amount : (object)(Convert.ToDouble(old) + amount);
		}

		public static object Add(object old, double amount)
		{
			return (old == null ? 0.0 : Convert.ToDouble(old)) + amount;
		}

		public static ArrayList CopyList(object old, string key)
		{
			if (old != null && !(old is ArrayList))
			{
				throw new NCMBException("E400000", key + " is not a list.");
			}
			return old == null ? new ArrayList() : new ArrayList((ArrayList)old);
		}

		// 数値は型をまたいで比べる
		public static bool Same(object a, object b)
		{
			if (IsNumber(a) && IsNumber(b))
			{
				return Convert.ToDouble(a) == Convert.ToDouble(b);
			}
			return Equals(a, b);
		}

		// 比べられない組み合わせは null（その条件には当たらない）
		public static int? Compare(object a, object b)
		{
			if (IsNumber(a) && IsNumber(b))
			{
				return (a is long la && b is long lb) ? la.CompareTo(lb) : Convert.ToDouble(a).CompareTo(Convert.ToDouble(b));
			}
			if (a is string sa && b is string sb)
			{
				return string.CompareOrdinal(sa, sb);
			}
			if (a is DateTime da && b is DateTime db)
			{
				return da.CompareTo(db);
			}
			if (a is bool ba && b is bool bb)
			{
				return ba.CompareTo(bb);
			}
			return null;
		}

		// 並べ替え用: 無い値がいちばん小さく、型の違うものは型の順
		public static int SortCompare(object a, object b)
		{
			return Compare(a, b) ?? Rank(a).CompareTo(Rank(b));
		}

		private static int Rank(object v)
		{
			return v == null ? 0 : IsNumber(v) ? 1 : v is string ? 2 : v is bool ? 3 : v is DateTime ? 4 : 5;
		}

		private static bool IsNumber(object v)
		{
			return v is long || v is double || v is int;
		}

		private static object Get(Dictionary<string, object> row, string key)
		{
			object value;
			return row.TryGetValue(key, out value) ? value : null;
		}

		private static string NewId()
		{
			const string chars = "0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";
			char[] id = new char[16];
			for (int i = 0; i < id.Length; i++)
			{
				id[i] = chars[Random.Shared.Next(chars.Length)];
			}
			return new string(id);
		}

		// 複数のプロセスが同時に読み書きしないよう、隣のロックファイルを排他で開く
		private static IDisposable Lock()
		{
			string path = Path.GetFullPath(StorePath);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			// Retries every 5 ms. After 2000 retries (about 10 s), the IOException escapes, and
			// SaveAsync or FindAsync hand it to the callback as an NCMBException.
			for (int i = 0; ; i++)
			{
				try
				{
					return new FileStream(path + ".lock", FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
				}
				catch (IOException) when (i < 2000)
				{
					Thread.Sleep(5);
				}
			}
		}

		// ファイルが無い（または空）ならば同梱の seed.json から始める
		private static Dictionary<string, List<Dictionary<string, object>>> ReadAll()
		{
			string path = StorePath;
			if (!File.Exists(path) || new FileInfo(path).Length == 0)
			{
				path = Path.Combine(AppContext.BaseDirectory, "NCMB", "seed.json");
			}
			Dictionary<string, List<Dictionary<string, object>>> store = new Dictionary<string, List<Dictionary<string, object>>>();
			if (!File.Exists(path))
			{
				return store;
			}
			JsonObject root = JsonNode.Parse(File.ReadAllText(path)).AsObject();
			foreach (KeyValuePair<string, JsonNode> cls in root)
			{
				store[cls.Key] = cls.Value.AsArray().Select(r => (Dictionary<string, object>)FromJson(r)).ToList();
			}
			return store;
		}

		private static void WriteAll(Dictionary<string, List<Dictionary<string, object>>> store)
		{
			JsonObject root = new JsonObject();
			foreach (KeyValuePair<string, List<Dictionary<string, object>>> cls in store)
			{
				root[cls.Key] = new JsonArray(cls.Value.Select(r => ToJson(r)).ToArray());
			}
			string path = StorePath;
			// The data is written to a .tmp file and then moved over the store, so a failure
			// mid-write leaves the previous file whole.
			File.WriteAllText(path + ".tmp", root.ToJsonString(WriteOptions));
			File.Move(path + ".tmp", path, true);
		}

		private static object FromJson(JsonNode node)
		{
			switch (node)
			{
				case null:
					return null;
				case JsonArray array:
					return new ArrayList(array.Select(FromJson).ToArray());
				case JsonObject obj:
					if ((string)obj["__type"] == "Date")
					{
						return DateTime.ParseExact((string)obj["iso"], DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
					}
					return obj.ToDictionary(kv => kv.Key, kv => FromJson(kv.Value));
				default:
					JsonElement e = node.GetValue<JsonElement>();
					switch (e.ValueKind)
					{
						case JsonValueKind.String: return e.GetString();
						case JsonValueKind.True: return true;
						case JsonValueKind.False: return false;
						// Whole numbers come back as long even if they were saved as double,
						// because a double such as 2.0 is written as 2.
						case JsonValueKind.Number: return e.TryGetInt64(out long l) ? (object)l : e.GetDouble();
						default: return null;
					}
			}
		}

		private static JsonNode ToJson(object value)
		{
			switch (value)
			{
				case null: return null;
				case string s: return JsonValue.Create(s);
				case bool b: return JsonValue.Create(b);
				case long l: return JsonValue.Create(l);
				case double d: return JsonValue.Create(d);
				case DateTime t: return new JsonObject { ["__type"] = "Date", ["iso"] = t.ToString(DateFormat, CultureInfo.InvariantCulture) };
				case IDictionary<string, object> dict: return new JsonObject(dict.Select(kv => new KeyValuePair<string, JsonNode>(kv.Key, ToJson(kv.Value))));
				case ArrayList list: return new JsonArray(list.Cast<object>().Select(ToJson).ToArray());
				default: return ToJson(Normalize(value));
			}
		}
	}
}
