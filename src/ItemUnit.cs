/*
 * Shows one item icon from one of three sources: an owned item's guid, a table row, or a
 * standalone _Data. Each SetData clears the other sources before Show records the table row.
 * OnClickUnit therefore opens the detail for whichever source was set last, checking guid, then
 * data, then the table id.
 */
using UnityEngine;

/// <summary>
/// アイテムのアイコン1個 (PrefabManager.LIST_ITEM_UNIT)。所持品・カタログ・他プレイヤーの武器を表示し、
/// タップで詳細を開く
/// </summary>
public class ItemUnit : MonoBehaviour
{
	// 空の武器枠の絵
	private const string SPRITE_WEAPON_BLANK = "icon_weapon_blank";
	// レアリティ枠の絵 (Rarity 順)
	private static readonly string[] SPRITE_RARITY = { "icon_frame_N", "icon_frame_R", "icon_frame_HR", "icon_frame_SR" };

	public UISprite sp_icon;
	public UISprite sp_rarity;
	public UILabel label_level;
	public BoxCollider col;

	private string guid = string.Empty;		// 所持品
	private Item._Data data;				// 所持品でないデータ (他プレイヤーの武器)
	private ExcelData_Item.ItemData base_data;

	// 所持品 (空なら何も出さない)
	public void SetData(string _guid)
	{
		guid = _guid ?? string.Empty;
		data = null;
		// A guid no longer in the inventory shows an empty icon and is cleared, so taps do
		// nothing.
		if (string.IsNullOrEmpty(guid) || !ItemManager.CheckGuid(guid))
		{
			guid = string.Empty;
			Show(null, 0);
			return;
		}
		Item._Data item = ItemManager.GetItemData(guid);
		Show(item.ItemData, item.level);
	}

	// カタログのアイテム (レベルなし)
	public void SetData(ExcelData_Item.ItemData _data)
	{
		guid = string.Empty;
		data = null;
		Show(_data, 0);
	}

	// 所持品の形のデータ (レベル付き)
	public void SetData(Item._Data _data)
	{
		guid = string.Empty;
		data = _data;
		Show(_data != null ? _data.ItemData : null, _data != null ? _data.level : 0);
	}

	public void SetRarity(bool _is_disp)
	{
		sp_rarity.enabled = _is_disp;
	}

	// 武器の無い枠
	public void SetWeaponBlank()
	{
		sp_icon.enabled = true;
		// Only the sprite name changes, so the blank picture must exist in the icon's current
		// atlas.
		sp_icon.spriteName = SPRITE_WEAPON_BLANK;
	}

	public void OnClickUnit()
	{
		if (!string.IsNullOrEmpty(guid))
		{
			ItemManager.OpenDetail(guid);
		}
		else if (data != null)
		{
			ItemManager.OpenDetail(data);
		}
		else if (base_data != null)
		{
			ItemManager.OpenDetail(base_data.id);
		}
	}

	private void Show(ExcelData_Item.ItemData _data, int _level)
	{
		base_data = _data;
		if (_data == null)
		{
			sp_icon.enabled = false;
			sp_rarity.enabled = false;
			label_level.text = string.Empty;
			return;
		}
		sp_icon.enabled = true;
		sp_icon.atlas = AtlasManager.GetAtlas(_data.atlas);
		sp_icon.spriteName = _data.sprite;
		sp_rarity.enabled = true;
		// Frames follow rarity order; out-of-range values clamp to the first or last frame.
		sp_rarity.spriteName = SPRITE_RARITY[Mathf.Clamp((int)_data.rarity, 0, SPRITE_RARITY.Length - 1)];
		// レベルは装備品だけ
		label_level.text = (_level > 0 && ExcelData_Item.IsEquipCategory(_data.category)) ? "LV" + _level : string.Empty;
	}
}
