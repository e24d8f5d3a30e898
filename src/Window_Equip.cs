/*
 * Equip window with eight slot icons from PlayerManager.ArrayEquip and a list of item rows.
 * select_slot picks the slot. Refresh redraws the icons and highlights, then destroys and
 * recreates every row. At home, tapping a row equips or removes it in the selected slot,
 * recalculates equip status, saves and refreshes. While not on the Home root, slot taps are
 * refused and rows open details. DoInit must run before Refresh because it creates the slot icons.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 装備ウィンドウ。8 つの装備枠 (PlayerManager.EquipType 順) と一覧。ホームでは枠を選んでその種類の装備品を
/// 付け替える。クエスト中は装備を変えられず、一覧は消費アイテム (タップで詳細・使用)
/// </summary>
public class Window_Equip : CommonLib.Singleton<Window_Equip>
{
	/// <summary>
	/// Must match the lengths of the button and frame arrays and of ArrayEquip. Slots 0 to
	/// WEAPON_NUM-1 are weapons.
	/// </summary>
	private const int EQUIP_NUM = 8;
	private const int WEAPON_NUM = 3;
	private const float POS_ROW_TOP = 100f;

	// 枠のボタン (EquipType 順)。アイコンはこの下に作る
	public UIButton[] array_button_slot;
	public UISprite[] array_sp_slot_frame;
	public GameObject root_list;
	public UIScrollView scroll_view;

	private ItemUnit[] array_slot_unit;
	private int select_slot;
	private List<Inventory_Item_Row> list_row = new List<Inventory_Item_Row>();

	// クエスト中は装備を変えない
	private static bool IsQuest
	{
		// Any Scene_Home root other than Home counts as a quest.
		get { return CommonLib.Singleton<Scene_Home>.Instance.CurrentRoot != Scene_Home.Root.Home; }
	}

	// 表示中なら枠と一覧を今の所持品で描き直す
	public static void RefreshInventory()
	{
		// Does nothing while hidden, since Open refreshes anyway.
		if (instance.gameObject.activeSelf)
		{
			instance.Refresh();
		}
	}

	public void Open()
	{
		// Every open starts on slot 0, the first weapon slot.
		select_slot = 0;
		gameObject.SetActive(true);
		Refresh();
	}

	public void Close()
	{
		gameObject.SetActive(false);
	}

	public void OnClickSlot(int _idx)
	{
		if (IsQuest)
		{
			CommonLib.Singleton<DialogManager>.Instance.OpenCommonMessage(DialogCommonMessage.Type.Simple_Close, StringTable.EQUIP_OPEN_LIMIT_QUEST, () => { });
			return;
		}
		select_slot = _idx;
		Refresh();
	}

	public void OnClickClose()
	{
		Close();
	}

	// 一覧のタップ: ホームでは選んだ枠に付ける (付いている物なら外す)、クエスト中は詳細
	private void OnClickRow(Inventory_Item_Row _row)
	{
		string guid = _row.CurrentGuid;
		if (string.IsNullOrEmpty(guid))
		{
			return;
		}
		if (IsQuest)
		{
			ItemManager.OpenDetail(guid);
			return;
		}

		// The slot index is cast directly, so slot order must equal EquipType order.
		PlayerManager.EquipType type = (PlayerManager.EquipType)select_slot;
		Item._Data data = ItemManager.GetItemData(guid);
		// When the item's equip_type already equals the selected slot's type, the tap removes it.
		if (data.equip_type == type)
		{
			// 武器は 3 つとも必要
			if (select_slot < WEAPON_NUM)
			{
				CommonLib.Singleton<DialogManager>.Instance.OpenCommonMessage(DialogCommonMessage.Type.Simple_Close, StringTable.LAYOUT_EQUIP_CATION_MAIN_WEAPON, () => { });
				return;
			}
			// Reached only for non-weapon slots, and it leaves the slot empty.
			PlayerManager.SetEquip(type, string.Empty, false);
		}
		else
		{
			// 他の武器枠の武器なら入れ替える
			PlayerManager.EquipType other = data.equip_type;
			string current = PlayerManager.ArrayEquip[select_slot];
			PlayerManager.SetEquip(type, guid, false);
			if (other != PlayerManager.EquipType.None && (int)other < WEAPON_NUM && !string.IsNullOrEmpty(current))
			{
				PlayerManager.SetEquip(other, current, false);
			}
		}
		// Recalculation, save and redraw run in this order, so both the save and the screen
		// include the change.
		PlayerManager.CalcEquipStatus(false);
		CommonLib.Singleton<SaveDataManager>.Instance.Save();
		Refresh();
	}

	private void Refresh()
	{
		for (int i = 0; i < EQUIP_NUM; i++)
		{
			array_slot_unit[i].SetData(PlayerManager.ArrayEquip[i]);
			if (i < WEAPON_NUM && string.IsNullOrEmpty(PlayerManager.ArrayEquip[i]))
			{
				// Empty weapon slots show the blank-weapon look after SetData.
				array_slot_unit[i].SetWeaponBlank();
			}
			// Only highlights the selected slot at home, because slots cannot be chosen during a
			// quest.
			array_sp_slot_frame[i].color = (!IsQuest && i == select_slot) ? ColorTable.SortFrameEnable : Color.white;
		}

		foreach (Inventory_Item_Row row in list_row)
		{
			if (row != null)
			{
				Destroy(row.gameObject);
			}
		}
		list_row.Clear();

		List<Item._Data> list;
		if (IsQuest)
		{
			list = ItemManager.GetArrayItemAtConsume();
		}
		else
		{
			// 選んだ枠の種類の装備品
			list = ItemManager.GetArrayItem(GetCategory((PlayerManager.EquipType)select_slot));
		}
		for (int i = 0; i < list.Count; i++)
		{
			list_row.Add(Inventory_Item_Row.Create(root_list, i, POS_ROW_TOP, list[i].guid, OnClickRow));
		}
		scroll_view.ResetPosition();
	}

	private static ExcelData_Item.Category GetCategory(PlayerManager.EquipType _type)
	{
		switch (_type)
		{
			case PlayerManager.EquipType.Shield:	return ExcelData_Item.Category.SHIELD;
			case PlayerManager.EquipType.Helmet:	return ExcelData_Item.Category.HELMET;
			case PlayerManager.EquipType.Armor:		return ExcelData_Item.Category.ARMOR;
			case PlayerManager.EquipType.Gauntlet:	return ExcelData_Item.Category.GAUNTLET;
			case PlayerManager.EquipType.Shoes:		return ExcelData_Item.Category.SHOES;
		}
		// The three weapon slots, and any type not listed above, map to WEAPON.
		return ExcelData_Item.Category.WEAPON;
	}

	public override void DoInit()
	{
		// 枠のアイコン (タップは枠のボタンで受ける)
		array_slot_unit = new ItemUnit[EQUIP_NUM];
		for (int i = 0; i < EQUIP_NUM; i++)
		{
			GameObject obj = PrefabManager.CreateInstance(array_button_slot[i].gameObject, PrefabManager.LIST_ITEM_UNIT);
			obj.transform.SetLocalPosition(Vector3.zero);
			array_slot_unit[i] = obj.GetComponent<ItemUnit>();
			// The icon's collider is off so taps reach the slot button underneath.
			array_slot_unit[i].col.enabled = false;

			EventDelegate click = new EventDelegate(this, "OnClickSlot");
			// Each button passes its own index i to OnClickSlot.
			click.parameters[0].value = i;
			EventDelegate.Set(array_button_slot[i].onClick, click);
		}
		gameObject.SetActive(false);
	}

	public override bool DoBack()
	{
		if (gameObject.activeSelf)
		{
			Close();
			return true;
		}
		return false;
	}
}
