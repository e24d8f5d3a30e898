// Stand-in for the NCMB SDK (NIFCLOUD mobile backend, Unity): NCMBObject, one row of a class in the data store.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace NCMB
{
	public class NCMBObject
	{
		// 手元の値（数値は long / double、リストは ArrayList）
		internal readonly Dictionary<string, object> data = new Dictionary<string, object>();
		// 保存していない変更。保存時にストアの最新の行へ順に当てる（Increment や AddToList は他人の更新を消さない）
		internal readonly List<KeyValuePair<string, Func<object, object>>> changes = new List<KeyValuePair<string, Func<object, object>>>();

		public string ClassName { get; private set; }
		public string ObjectId { get; set; }
		public DateTime? CreateDate { get; internal set; }
		public DateTime? UpdateDate { get; internal set; }

		public NCMBObject(string className)
		{
			ClassName = className;
		}

		public object this[string key]
		{
			get
			{
				object value;
				if (!data.TryGetValue(key, out value))
				{
					throw new NCMBException(new KeyNotFoundException("The given key '" + key + "' was not present in the dictionary."));
				}
				return value;
			}
			set
			{
				object v = NCMBStore.Normalize(value);
				Change(key, old => v);
			}
		}

		public bool ContainsKey(string key)
		{
			return data.ContainsKey(key);
		}

		public void Increment(string key)
		{
			Increment(key, 1L);
		}

		public void Increment(string key, long amount)
		{
			Change(key, old => NCMBStore.Add(old, amount));
		}

		public void Increment(string key, double amount)
		{
			Change(key, old => NCMBStore.Add(old, amount));
		}

		public void AddToList(string key, object value)
		{
			object v = NCMBStore.Normalize(value);
			Change(key, old => { ArrayList list = NCMBStore.CopyList(old, key); list.Add(v); return list; });
		}

		public void AddUniqueToList(string key, object value)
		{
			object v = NCMBStore.Normalize(value);
			Change(key, old =>
			{
				ArrayList list = NCMBStore.CopyList(old, key);
				if (!list.Cast<object>().Any(x => NCMBStore.Same(x, v)))
				{
					list.Add(v);
				}
				return list;
			});
		}

		public void RemoveRangeFromList(string key, IEnumerable values)
		{
			ArrayList remove = (ArrayList)NCMBStore.Normalize(values);
			Change(key, old =>
			{
				ArrayList list = NCMBStore.CopyList(old, key);
				foreach (object r in remove)
				{
					for (int i = list.Count - 1; i >= 0; i--)
					{
						if (NCMBStore.Same(list[i], r))
						{
							list.RemoveAt(i);
						}
					}
				}
				return list;
			});
		}

		public void SaveAsync()
		{
			SaveAsync(null);
		}

		// 保存してから呼び出し元のフレームでそのまま callback を呼ぶ
		public void SaveAsync(NCMBCallback callback)
		{
			// The save finishes before SaveAsync returns, so ObjectId and the dates are already
			// set by then. The SDK instead sends the request in the background and calls back
			// later.
			NCMBException error = null;
			try
			{
				NCMBStore.Save(this);
			}
			catch (Exception ex)
			{
				error = ex as NCMBException ?? new NCMBException(ex);
			}
			if (callback != null)
			{
				callback(error);
			}
		}

		// 手元に当てて、保存用に覚える
		private void Change(string key, Func<object, object> change)
		{
			object old;
			data.TryGetValue(key, out old);
			data[key] = change(old);
			changes.Add(new KeyValuePair<string, Func<object, object>>(key, change));
		}
	}
}
