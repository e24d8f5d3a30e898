// Stand-in for the NCMB SDK (NIFCLOUD mobile backend, Unity): NCMBQuery<T>, a search of one class in the data store.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace NCMB
{
	public class NCMBQuery<T> where T : NCMBObject
	{
		// 条件はキーごと・演算子ごとに一つ（同じキーの別条件は AND）
		private readonly List<Tuple<string, string, object>> where = new List<Tuple<string, string, object>>();
		private readonly List<KeyValuePair<string, bool>> order = new List<KeyValuePair<string, bool>>();

		public string ClassName { get; private set; }
		public int Limit { get; set; } = 100;   // サーバーの既定と同じ

		public NCMBQuery(string className)
		{
			ClassName = className;
		}

		public NCMBQuery<T> WhereEqualTo(string key, object value) { return Where(key, "$eq", value); }
		public NCMBQuery<T> WhereNotEqualTo(string key, object value) { return Where(key, "$ne", value); }
		public NCMBQuery<T> WhereGreaterThan(string key, object value) { return Where(key, "$gt", value); }
		public NCMBQuery<T> WhereGreaterThanOrEqualTo(string key, object value) { return Where(key, "$gte", value); }
		public NCMBQuery<T> WhereLessThan(string key, object value) { return Where(key, "$lt", value); }
		public NCMBQuery<T> WhereLessThanOrEqualTo(string key, object value) { return Where(key, "$lte", value); }
		public NCMBQuery<T> WhereContainedIn(string key, IEnumerable values) { return Where(key, "$in", values); }
		public NCMBQuery<T> WhereNotContainedIn(string key, IEnumerable values) { return Where(key, "$nin", values); }

		// OrderBy は前の並びを捨て、Add は後ろに足す
		public NCMBQuery<T> OrderByAscending(string key) { order.Clear(); return AddAscendingOrder(key); }
		public NCMBQuery<T> OrderByDescending(string key) { order.Clear(); return AddDescendingOrder(key); }
		public NCMBQuery<T> AddAscendingOrder(string key) { order.Add(new KeyValuePair<string, bool>(key, false)); return this; }
		public NCMBQuery<T> AddDescendingOrder(string key) { order.Add(new KeyValuePair<string, bool>(key, true)); return this; }

		// 検索してから呼び出し元のフレームでそのまま callback を呼ぶ
		public void FindAsync(NCMBQueryCallback<T> callback)
		{
			List<T> found;
			NCMBException error = null;
			try
			{
				// OrderBy は安定ソート: 並びが同じなら作成順のまま
				found = NCMBStore.Load(ClassName).Where(Match)
					.OrderBy(r => r, Comparer<Dictionary<string, object>>.Create(CompareRows))
					.Take(Math.Max(0, Limit)).Select(r => (T)NCMBStore.ToObject(ClassName, r)).ToList();
			}
			catch (Exception ex)
			{
				found = new List<T>();
				error = ex as NCMBException ?? new NCMBException(ex);
			}
			callback(found, error);
		}

		private NCMBQuery<T> Where(string key, string op, object value)
		{
			where.RemoveAll(w => w.Item1 == key && w.Item2 == op);
			where.Add(Tuple.Create(key, op, NCMBStore.Normalize(value)));
			return this;
		}

		private int CompareRows(Dictionary<string, object> a, Dictionary<string, object> b)
		{
			foreach (KeyValuePair<string, bool> o in order)
			{
				object va, vb;
				a.TryGetValue(o.Key, out va);
				b.TryGetValue(o.Key, out vb);
				int c = NCMBStore.SortCompare(va, vb);
				if (c != 0)
				{
					return o.Value ? -c : c;
				}
			}
			return 0;
		}

		private bool Match(Dictionary<string, object> row)
		{
			foreach (Tuple<string, string, object> w in where)
			{
				object have;
				bool has = row.TryGetValue(w.Item1, out have) && have != null;
				bool ok;
				switch (w.Item2)
				{
					case "$eq": ok = has && NCMBStore.Same(have, w.Item3); break;
					case "$ne": ok = !has || !NCMBStore.Same(have, w.Item3); break;
					case "$in": ok = has && ((ArrayList)w.Item3).Cast<object>().Any(x => NCMBStore.Same(have, x)); break;
					case "$nin": ok = !has || !((ArrayList)w.Item3).Cast<object>().Any(x => NCMBStore.Same(have, x)); break;
					default:
						int? c = has ? NCMBStore.Compare(have, w.Item3) : null;
						ok = c.HasValue && (w.Item2 == "$gt" ? c > 0 : w.Item2 == "$gte" ? c >= 0 : w.Item2 == "$lt" ? c < 0 : c <= 0);
						break;
				}
				if (!ok)
				{
					return false;
				}
			}
			return true;
		}
	}
}
