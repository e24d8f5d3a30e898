/*
 * Item list window in HOME or QUEST mode. Open stores the tap and focus callbacks and shows tabs
 * or the close button by mode. CreateList then rebuilds the rows: the equip list, or the consume
 * list plus cards at home. Rows are sorted by the stored sort setting, with entry index as the
 * tie-break. Selection lives on each item's is_select flag, so it survives rebuilding, and the
 * focus methods only redraw rows.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 所持品一覧のウィンドウ。ホーム (Layout_Item) では装備品とアイテムのタブ、クエスト中は消費アイテムだけを並べる。
/// 選択 (フォーカス) は Item._Data.is_select に持つ
/// </summary>
public class Window_Item : CommonLib.Singleton<Window_Item>
{
	public enum Mode
	{
		HOME,
		QUEST,
	}

	// タブ (array_sp_tab の並び)
	public enum ListType
	{
		EQUIP,
		CONSUME,
	}

	// 4 列に並べる
	private const float POS_ROW_TOP = 300f;

	public GameObject root_list;
	public UIScrollView scroll_view;
	public UILabel label_caption;
	public UILabel label_slot;
	public GameObject root_tab;
	public UISprite[] array_sp_tab;
	public GameObject obj_close_button;
	public DialogSortSetting dialog_sort;

	/// <summary>
	/// Static, so the chosen tab persists across opens. A quest open forces CONSUME, which stays
	/// set for a later home open.
	/// </summary>
	private static ListType current_type = ListType.EQUIP;

	private Mode current_mode = Mode.HOME;
	private System.Action<Item._Data> act_tap;		// 行のタップ (null なら詳細)
	private System.Action act_focus;				// 選択が外から変わった
	private List<Inventory_Item_Row> list_row = new List<Inventory_Item_Row>();

	public static ListType CurrentType
	{
		get { return current_type; }
	}

	// 表示中ならその種類で並べ直す
	public static void RefreshInventory(ListType _type)
	{
		// The type is recorded even while hidden and used at the next open.
		current_type = _type;
		if (instance.gameObject.activeSelf)
		{
			instance.CreateList();
		}
	}

	public void Open(Mode _mode, System.Action<Item._Data> _act_tap, System.Action _act_focus = null)
	{
		current_mode = _mode;
		act_tap = _act_tap;
		act_focus = _act_focus;
		if (_mode == Mode.QUEST)
		{
			current_type = ListType.CONSUME;
		}
		// Tabs are shown only at home. The close button is shown only in quests.
		root_tab.SetActive(_mode == Mode.HOME);
		obj_close_button.SetActive(_mode == Mode.QUEST);
		gameObject.SetActive(true);
		CreateList();
	}

	// ホームの画面切り替えでは選択も消す
	public void Close(Mode _mode)
	{
		if (_mode == Mode.HOME)
		{
			// A quest close keeps the selection.
			ResetFocus();
		}
		// The callbacks are dropped, so an open without them falls back to opening details.
		act_tap = null;
		act_focus = null;
		gameObject.SetActive(false);
	}

	public List<string> GetFocusItemGuid()
	{
		List<string> list = new List<string>();
		// Scans every item, not only the rows shown under the current tab.
		foreach (Item._Data data in ItemManager.GetAllItemData())
		{
			if (data.is_select)
			{
				list.Add(data.guid);
			}
		}
		return list;
	}

	public void ResetFocus()
	{
		ItemManager.ResetSelect();
		RefreshFocus();
	}

	public void CancelFocusAtList(List<string> _list)
	{
		foreach (Item._Data data in ItemManager.GetAllItemData())
		{
			if (_list.Contains(data.guid))
			{
				data.is_select = false;
			}
		}
		RefreshFocus();
	}

	// 詳細でお気に入りにした物は選べない (売却・素材にしない)
	public void CheckFavoriteFocus()
	{
		bool is_change = false;
		foreach (Item._Data data in ItemManager.GetAllItemData())
		{
			if (data.is_select && data.is_protect)
			{
				data.is_select = false;
				is_change = true;
			}
		}
		RefreshFocus();
		// act_focus is called only if a protected item actually lost its selection. The rows are
		// redrawn either way.
		if (is_change && act_focus != null)
		{
			act_focus();
		}
	}

	// 行の表示 (選択・装備・お気に入り) を今の状態にする
	public void RefreshFocus()
	{
		foreach (Inventory_Item_Row row in list_row)
		{
			if (row != null)
			{
				row.SetData(row.CurrentGuid);
			}
		}
	}

	public void OnClickTabEquip()
	{
		RefreshInventory(ListType.EQUIP);
	}

	public void OnClickTabConsume()
	{
		RefreshInventory(ListType.CONSUME);
	}

	public void OnClickSort()
	{
		DialogSortSetting dialog = dialog_sort;
		dialog.gameObject.SetActive(true);
		dialog._CommonOpen();
		// ActClose is replaced on each open. Closing the sort dialog rebuilds the list so the new
		// order applies.
		dialog.ActClose = () =>
		{
			dialog._CommonClose();
			dialog.gameObject.SetActive(false);
			CreateList();
		};
		dialog.Open();
	}

	public void OnClickClose()
	{
		Close(current_mode);
	}

	private void OnClickRow(Inventory_Item_Row _row)
	{
		if (string.IsNullOrEmpty(_row.CurrentGuid))
		{
			return;
		}
		if (act_tap != null)
		{
			act_tap(ItemManager.GetItemData(_row.CurrentGuid));
		}
		else
		{
			ItemManager.OpenDetail(_row.CurrentGuid);
		}
	}

	private void CreateList()
	{
		foreach (Inventory_Item_Row row in list_row)
		{
			if (row != null)
			{
				Destroy(row.gameObject);
			}
		}
		list_row.Clear();

		List<Item._Data> list = current_type == ListType.EQUIP ? ItemManager.GetArrayItemAtEquip() : ItemManager.GetArrayItemAtConsume();
		if (current_type == ListType.CONSUME && current_mode == Mode.HOME)
		{
			// Cards join the item tab only at home.
			list.AddRange(ItemManager.GetArrayItem(ExcelData_Item.Category.CARD));	// ホームではカードもアイテムのタブに
		}
		list.Sort(Compare);
		for (int i = 0; i < list.Count; i++)
		{
			list_row.Add(Inventory_Item_Row.Create(root_list, i, POS_ROW_TOP, list[i].guid, OnClickRow));
		}

		for (int i = 0; i < array_sp_tab.Length; i++)
		{
			// The tab index equals the ListType value.
			array_sp_tab[i].color = i == (int)current_type ? ColorTable.SortFrameEnable : Color.white;
		}
		if (current_type == ListType.EQUIP)
		{
			// Shows used and maximum slots for the tab, for example "12/50".
			label_slot.text = SaveDataManager.ItemEquipSlotCurrent + "/" + SaveDataManager.ItemEquipSlotMax;
		}
		else
		{
			label_slot.text = SaveDataManager.ItemConsumeSlotCurrent + "/" + SaveDataManager.ItemConsumeSlotMax;
		}
		scroll_view.ResetPosition();
	}

	// 並び順の設定で (同じなら入手順)
	private static int Compare(Item._Data _a, Item._Data _b)
	{
		ExcelData_Item.ItemData a = _a.ItemData;
		ExcelData_Item.ItemData b = _b.ItemData;
		int ret = 0;
		switch (SystemSettingManager.SortSetting)
		{
			// Rarity and level sort descending because b is compared with a. Type and element sort
			// ascending. Example: rarity 5 comes before rarity 3.
			case SystemSettingManager.Sort.Rarity:	ret = b.rarity.CompareTo(a.rarity); break;
			case SystemSettingManager.Sort.Level:	ret = _b.level.CompareTo(_a.level); break;
			// Category first, then type within the same category.
			case SystemSettingManager.Sort.Type:	ret = a.category != b.category ? a.category.CompareTo(b.category) : a.type.CompareTo(b.type); break;
			case SystemSettingManager.Sort.Element:	ret = a.element.CompareTo(b.element); break;
		}
		// Ties fall back to ascending entry_idx, so the Entry setting, which has no case, sorts
		// purely by entry.
		return ret != 0 ? ret : _a.entry_idx.CompareTo(_b.entry_idx);
	}

	public override void DoInit()
	{
		dialog_sort.gameObject.SetActive(false);
		gameObject.SetActive(false);
	}

	public override bool DoBack()
	{
		if (!gameObject.activeSelf)
		{
			return false;
		}
		if (dialog_sort.gameObject.activeSelf)
		{
			// Back while the sort dialog is open acts like its enter button and closes it.
			dialog_sort.OnClickEnter();
			return true;
		}
		// ホームでは Layout_Item が戻るを扱う
		if (current_mode == Mode.QUEST)
		{
			Close(Mode.QUEST);
			return true;
		}
		return false;
	}
}
