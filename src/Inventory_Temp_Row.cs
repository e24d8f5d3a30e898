/*
 * Fills one row of the picked-up item list with the item's icon, taken from its atlas and sprite,
 * and its name. Null blanks the row.
 */
using UnityEngine;

/// <summary>
/// ダンジョンで拾ったアイテム1個 (PrefabManager.LIST_TEMP_ROW)。Layout_Menu の取得一覧に並ぶ
/// </summary>
public class Inventory_Temp_Row : MonoBehaviour
{
	public UISprite sp_icon;
	public UILabel label_name;

	public void SetData(ExcelData_Item.ItemData _data)
	{
		if (_data == null)
		{
			sp_icon.enabled = false;
			label_name.text = string.Empty;
			return;
		}
		sp_icon.enabled = true;
		sp_icon.atlas = AtlasManager.GetAtlas(_data.atlas);
		sp_icon.spriteName = _data.sprite;
		label_name.text = _data.name;
	}
}
