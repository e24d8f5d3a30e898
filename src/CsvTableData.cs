using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Reads the data sheets shipped as CSV under Resources/Data: one file per sheet, a first line
/// naming the columns (RowDefine order), then one row per line. Cells never hold a comma; a list
/// inside a cell is split by '|', and "\n" in a text cell stands for a line break.
/// </summary>
public class CsvTableData
{
	/// <summary>
	/// Which set of data a table holds; the game ships only the master data.
	/// </summary>
	public enum DataSet
	{
		Master,		// マスターデータ（Resources/Data）
	}

	public const string DATA_PATH = "Data/";
	public const char LIST_SEPARATOR = '|';

	/// <summary>
	/// Rows of Resources/Data/_file without its column line; blank lines are skipped.
	/// </summary>
	public static List<Row> Load(string _file)
	{
		TextAsset asset = Resources.Load<TextAsset>(DATA_PATH + _file);
		if (asset == null)
		{
			throw new Exception("データがありません: " + DATA_PATH + _file);
		}

		List<Row> list = new List<Row>();
		string[] lines = asset.text.Split('\n');
		// 1行目は列名
		for (int i = 1; i < lines.Length; i++)
		{
			string line = lines[i].TrimEnd('\r');
			if (line.Trim().Length == 0)
			{
				continue;
			}
			list.Add(new Row(line.Split(','), _file + ":" + (i + 1)));
		}
		return list;
	}

	/// <summary>
	/// One row; a cell is read by its RowDefine value or its index. A missing or empty cell reads
	/// as 0, false, "" or an empty list.
	/// </summary>
	public class Row
	{
		private readonly string[] cells;
		private readonly string location;	// エラー表示用（ファイル:行）

		public Row(string[] _cells, string _location)
		{
			cells = _cells;
			location = _location;
		}

		public int Count
		{
			get { return cells.Length; }
		}

		public string Text(Enum _col) { return Text(Convert.ToInt32(_col)); }
		public int Int(Enum _col) { return Int(Convert.ToInt32(_col)); }
		public float Float(Enum _col) { return Float(Convert.ToInt32(_col)); }
		public bool Bool(Enum _col) { return Int(_col) != 0; }
		public T AsEnum<T>(Enum _col) where T : struct, Enum { return AsEnum<T>(Convert.ToInt32(_col)); }
		public string[] List(Enum _col) { return SplitList(Cell(Convert.ToInt32(_col))); }

		public string Text(int _idx)
		{
			return Cell(_idx).Replace("\\n", "\n");
		}

		public int Int(int _idx)
		{
			return ToInt(Cell(_idx));
		}

		public float Float(int _idx)
		{
			return ToFloat(Cell(_idx));
		}

		public T AsEnum<T>(int _idx) where T : struct, Enum
		{
			int value = Int(_idx);
			if (!Enum.IsDefined(typeof(T), value))
			{
				throw new FormatException(location + " " + typeof(T).Name + " にない値です: " + value);
			}
			return (T)Enum.ToObject(typeof(T), value);
		}

		/// <summary>
		/// A list cell read as numbers, e.g. "7000|7001".
		/// </summary>
		public List<int> IntList(Enum _col)
		{
			List<int> list = new List<int>();
			foreach (string s in List(_col))
			{
				list.Add(ToInt(s));
			}
			return list;
		}

		/// <summary>
		/// A list cell read as decimals, e.g. "120|-40".
		/// </summary>
		public List<float> FloatList(Enum _col)
		{
			List<float> list = new List<float>();
			foreach (string s in List(_col))
			{
				list.Add(ToFloat(s));
			}
			return list;
		}

		/// <summary>
		/// A list cell read as number pairs written "a:b", e.g. "9020:5|6000:10".
		/// </summary>
		public List<float[]> PairList(Enum _col)
		{
			List<float[]> list = new List<float[]>();
			foreach (string s in List(_col))
			{
				string[] pair = s.Split(':');
				if (pair.Length != 2)
				{
					throw new FormatException(location + " a:b の形ではありません: " + s);
				}
				list.Add(new float[] { ToInt(pair[0]), ToFloat(pair[1]) });
			}
			return list;
		}

		private string Cell(int _idx)
		{
			return _idx < cells.Length ? cells[_idx].Trim() : string.Empty;
		}

		private int ToInt(string _s)
		{
			int value;
			if (_s.Length == 0)
			{
				return 0;
			}
			if (!int.TryParse(_s, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
			{
				throw new FormatException(location + " 整数ではありません: " + _s);
			}
			return value;
		}

		private float ToFloat(string _s)
		{
			float value;
			if (_s.Length == 0)
			{
				return 0f;
			}
			if (!float.TryParse(_s, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
			{
				throw new FormatException(location + " 数値ではありません: " + _s);
			}
			return value;
		}

		private static string[] SplitList(string _s)
		{
			return _s.Length == 0 ? new string[0] : _s.Split(LIST_SEPARATOR);
		}
	}
}
