//データクラス
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Holds drop-field rows, each with an id, four item lists split by level band and a total rate.
/// The parameterless constructor leaves the band lists null, and ListInit gives them empty lists.
/// SetRate then splits all_rate evenly across the entries of each band. GetDropFieldId picks one
/// band by level and copies the entries of every row with the matching id into
/// ExcelData_Enemy.DropData values. AddCell replaces cell_list with the caller's list instead of
/// appending to it.
/// </summary>
[System.Serializable]
public class ExcelData_DropField {
	public List<DropFieldData> cell_list;

	public enum RowDefine {
		ID,
		DROPITEM_1,
		DROPITEM_2,
		DROPITEM_3,
		DROPITEM_4,
		RATE,
		DEBUG_TEXT
	}

	public ExcelData_DropField() {
		cell_list = new List<DropFieldData>();
	}

	public int SheetCnt {
		get{ return cell_list.Count; }
	}

	[Serializable]
	public class DropFieldData {
		public int id;
		public List<DropData> drop_list_0;			// Lvが0～25まで
		public List<DropData> drop_list_1;			// Lvが25～50まで
		public List<DropData> drop_list_2;			// Lvが50～75まで
		public List<DropData> drop_list_3;			// Lvが75～100まで
		public float all_rate;									// 総合ドロップ率、all_rate / 個数 = 個別ドロップ率
		public string debug_text;
		
		public DropFieldData() {}
		
		/// <summary>
		/// Assigns four new empty lists to the band lists of _data, which need not be this
		/// instance, and returns _data. Any entries those lists already held are dropped.
		/// </summary>
		public DropFieldData ListInit( DropFieldData _data ) {
			_data.drop_list_0 = new List<DropData>();
			_data.drop_list_1 = new List<DropData>();
			_data.drop_list_2 = new List<DropData>();
			_data.drop_list_3 = new List<DropData>();
			return _data;
		}
	}

	[Serializable]
	public class DropData {
		public int item_id;
		public float rate;
		
		public DropData() {}
	}

	/// <summary>
	/// Each entry in a band gets all_rate divided by that band's entry count. For example, all_rate
	/// 0.6 with 3 entries in drop_list_1 gives each entry 0.2. An empty band skips its loop, so no
	/// division by zero happens. The row is changed in place and returned.
	/// </summary>
	public DropFieldData SetRate( DropFieldData _data ) {
		for( int i=0; i<_data.drop_list_0.Count; i++ ){
			float r = _data.all_rate / (_data.drop_list_0.Count);
			_data.drop_list_0[i].rate = r;
		}
		for( int i=0; i<_data.drop_list_1.Count; i++ ){
			float r = _data.all_rate / (_data.drop_list_1.Count);
			_data.drop_list_1[i].rate = r;
		}
		for( int i=0; i<_data.drop_list_2.Count; i++ ){
			float r = _data.all_rate / (_data.drop_list_2.Count);
			_data.drop_list_2[i].rate = r;
		}
		for( int i=0; i<_data.drop_list_3.Count; i++ ){
			float r = _data.all_rate / (_data.drop_list_3.Count);
			_data.drop_list_3[i].rate = r;
		}
		return _data;
	}
	
	/// <summary>
	/// Every row whose id equals drop_id adds entries, so duplicate ids add more than one band's
	/// worth of entries. If no row matches, the result is an empty list.
	/// </summary>
	public List<ExcelData_Enemy.DropData> GetDropFieldId( int _lv, int drop_id) {
		List<ExcelData_Enemy.DropData> list = new List<ExcelData_Enemy.DropData>();
		list.Clear();

		foreach( DropFieldData d in cell_list ){
			if( d.id != drop_id ){
				continue;
			}

			//アイテムIDを返す
			ExcelData_Enemy.DropData drop_data = new ExcelData_Enemy.DropData();

			//ランクに応じて出るドロップが違う
			if( _lv < 25 ){
				// The bands split at 25, 50 and 75. Level 24 reads drop_list_0, 25 reads
				// drop_list_1, and 75 or above reads drop_list_3. A negative level also falls into
				// drop_list_0.
				foreach( DropData data in d.drop_list_0 ){
					drop_data.item_id = data.item_id;
					drop_data.rate_drop = data.rate;

					// ExcelData_Enemy.DropData is a struct, so Add stores a copy. Overwriting
					// drop_data on the next pass leaves earlier entries unchanged.
					list.Add( drop_data );
				}
			} else if( _lv < 50 ){
				foreach( DropData data in d.drop_list_1 ){
					drop_data.item_id = data.item_id;
					drop_data.rate_drop = data.rate;

					list.Add( drop_data );
				}
			} else if( _lv < 75 ){
				foreach( DropData data in d.drop_list_2 ){
					drop_data.item_id = data.item_id;
					drop_data.rate_drop = data.rate;

					list.Add( drop_data );
				}
			} else {
				foreach( DropData data in d.drop_list_3 ){
					drop_data.item_id = data.item_id;
					drop_data.rate_drop = data.rate;

					list.Add( drop_data );
				}
			}
		}
		
		return list;
	}

	/// <summary>追加する</summary>
	public void AddCell( List<DropFieldData> _drop_field_data ) {
		// Keeps the caller's list reference itself. Later changes the caller makes to that list
		// show up in this object.
		cell_list = _drop_field_data;
	}
} // ExcelData_DropField
