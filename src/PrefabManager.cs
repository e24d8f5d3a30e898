/*
 * Loads a prefab from Resources by its path and instantiates it as a child of the given parent
 * through NGUITools.AddChild; the constants are those Resources paths for list rows.
 */
using UnityEngine;

/// <summary>
/// 一覧の行などのプレハブを親の下に作る。キーは Resources のパス
/// </summary>
public static class PrefabManager
{
	public const string LIST_INVENTORY_ROW	= "Prefab/Inventory_Item_Row";	// Inventory_Item_Row
	public const string LIST_ITEM_UNIT		= "Prefab/ItemUnit";			// ItemUnit
	public const string LIST_TEMP_ROW		= "Prefab/Inventory_Temp_Row";	// Inventory_Temp_Row

	public static GameObject CreateInstance(GameObject _parent, string _key)
	{
		return NGUITools.AddChild(_parent, Resources.Load<GameObject>(_key));
	}
}
