/*
 * One cell of the inventory grid. Create instantiates the row prefab, places it by index, clears
 * it with DoInit and fills it with SetData from the item's guid. The slot flags decide whether
 * SetData shows the selection highlight. They also decide whether a tap with no handler goes to
 * the enhancement screen's slot removal.
 */
using UnityEngine;

/// <summary>
/// 所持品一覧の1行 (PrefabManager.LIST_INVENTORY_ROW)。Window_Item・Window_Equip の一覧と、
/// Layout_Select の強化枠 (is_strength / is_material / is_monster_material) に使う
/// </summary>
public class Inventory_Item_Row : MonoBehaviour
{
	public UISprite sp_icon;
	public UISprite sp_frame;
	public UILabel label_name;
	public UILabel label_level;
	public GameObject obj_focus;		// 選択中
	public GameObject obj_equip;		// 装備中
	public GameObject obj_favorite;		// お気に入り

	// Layout_Select の枠の種類
	public bool is_strength;			// 強化するアイテム
	public bool is_material;			// 強化素材
	public bool is_monster_material;	// モン魂

	// 一覧の持ち主がタップを受ける
	public System.Action<Inventory_Item_Row> act_click;

	private const int LIST_COLUMN = 4;
	private const float LIST_OFFSET = 190f;
	private const float LIST_LEFT = -285f;

	private string guid = string.Empty;

	public string CurrentGuid
	{
		get { return guid; }
	}

	public ExcelData_Item.ItemData CurrentItemData
	{
		// Null for an empty cell; otherwise the item is looked up by guid on every access, so the
		// result reflects current data.
		get { return string.IsNullOrEmpty(guid) ? null : ItemManager.GetItemData(guid).ItemData; }
	}

	// 一覧 (4 列の格子) の _idx 番目の行を作る。_top は 1 段目の高さ
	public static Inventory_Item_Row Create(GameObject _parent, int _idx, float _top, string _guid, System.Action<Inventory_Item_Row> _act)
	{
		GameObject obj = PrefabManager.CreateInstance(_parent, PrefabManager.LIST_INVENTORY_ROW);
		// Cells sit in four columns 190 apart, starting from x = -285; e.g. _idx 5 is column 1,
		// row 1, at (-95, _top - 190).
		obj.transform.SetLocalPosition(LIST_LEFT + LIST_OFFSET * (_idx % LIST_COLUMN), _top - LIST_OFFSET * (_idx / LIST_COLUMN), 0f);
		Inventory_Item_Row row = obj.GetComponent<Inventory_Item_Row>();
		// DoInit must run before act_click and SetData are set, because it clears both the handler
		// and the slot flags. Rows built here are therefore never slot rows.
		row.DoInit();
		row.act_click = _act;
		row.SetData(_guid);
		return row;
	}

	public void DoInit()
	{
		guid = string.Empty;
		act_click = null;
		is_strength = false;
		is_material = false;
		is_monster_material = false;
	}

	// 空文字 (か、もう持っていない物) なら空の枠
	public void SetData(string _guid)
	{
		guid = _guid ?? string.Empty;
		// A guid the inventory no longer knows is treated as empty and cleared, so CurrentGuid
		// never keeps a stale value.
		if (string.IsNullOrEmpty(guid) || !ItemManager.CheckGuid(guid))
		{
			guid = string.Empty;
			sp_icon.enabled = false;
			label_name.text = string.Empty;
			label_level.text = string.Empty;
			sp_frame.color = Color.white;
			obj_focus.SetActive(false);
			obj_equip.SetActive(false);
			obj_favorite.SetActive(false);
			return;
		}

		Item._Data data = ItemManager.GetItemData(guid);
		ExcelData_Item.ItemData item = data.ItemData;
		sp_icon.enabled = true;
		sp_icon.atlas = AtlasManager.GetAtlas(item.atlas);
		sp_icon.spriteName = item.sprite;
		label_name.text = item.name;
		// Only equipment shows a level, e.g. LV12.
		label_level.text = ExcelData_Item.IsEquipCategory(item.category) ? "LV" + data.level : string.Empty;

		// 枠に置いた物は選択表示をしない
		bool is_slot = is_strength || is_material || is_monster_material;
		bool is_focus = data.is_select && !is_slot;
		sp_frame.color = is_focus ? ColorTable.SortFrameEnable : Color.white;
		obj_focus.SetActive(is_focus);
		obj_equip.SetActive(data.equip_type != PlayerManager.EquipType.None);
		obj_favorite.SetActive(data.is_protect);
	}

	public void OnClickRow()
	{
		// A handler set by the list owner always takes priority over the slot behaviour.
		if (act_click != null)
		{
			act_click(this);
		}
		else if (is_strength || is_material || is_monster_material)
		{
			// 強化画面の枠: 外す
			CommonLib.Singleton<Layout_Item>.Instance.OnTapSlot(this);
		}
	}
}
