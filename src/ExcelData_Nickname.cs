//データクラス
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Nickname (称号) table. Ids run 0..count-1 in table order, since the nickname list uses the row
/// index as the id.
/// </summary>
[System.Serializable]
public class ExcelData_Nickname
{
	public List<NicknameData> cell_list;

	#region Enum
	public enum RowDefine
	{
		ID,
		NAME,
		TEXT
	}
	#endregion

	public ExcelData_Nickname()
	{
		cell_list = new List<NicknameData>();
	}

	#region Function
	/// <summary>追加する</summary>
	public void AddCell(List<NicknameData> _list_data)
	{
		cell_list.AddRange(_list_data);
	}

	/// <summary>指定データセットの件数を返す（マスター以外は持たない）</summary>
	public int GetDataCnt(CsvTableData.DataSet _set)
	{
		return _set == CsvTableData.DataSet.Master ? cell_list.Count : 0;
	}

	/// <summary>指定インデックスのデータを返す</summary>
	public NicknameData GetDataAtIdx(int _idx)
	{
		return cell_list[_idx];
	}

	/// <summary>指定IDのデータを返す（無ければ null）</summary>
	public NicknameData GetDataAtId(int _id)
	{
		for (int i = 0; i < cell_list.Count; i++)
		{
			if (cell_list[i].id == _id)
			{
				return cell_list[i];
			}
		}
		return null;
	}
	#endregion

	#region class
	[Serializable]
	public class NicknameData
	{
		public int id;
		public string name;		// 称号
		public string text;		// 獲得条件の説明
	}
	#endregion
}
