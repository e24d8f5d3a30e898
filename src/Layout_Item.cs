/*
 * Item screen driven by a four-way State. List opens item details, Sale toggles items for selling,
 * and Strength and Monster pick a base equipment and then materials shown in Layout_Select.
 * Window_Item owns the list and the focus (the is_select flags); every tap arrives through
 * OnTapItem and is routed by state, and focus changes made elsewhere come back through
 * OnFocusChange. Open resets everything to List and is also the back-button target of the other
 * states, so each sub-mode returns to a clean list.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 所持品画面 (鍛冶屋)。Window_Item の一覧から詳細・売却・強化・モン魂合成を行う。
/// 強化と合成は Layout_Select を開いて使う
/// </summary>
public class Layout_Item : CommonLib.Singleton<Layout_Item>
{
	/// <summary>
	/// Caps how many items TapStrength lets be focused at once.
	/// </summary>
	private const int STRENGTH_MATERIAL_NUM = 5;	// Layout_Select の素材枠の数

	public enum State
	{
		List,		// 一覧 (タップで詳細)
		Sale,		// 売却する物を選ぶ
		Strength,	// 強化: ベース、次に素材を選ぶ
		Monster,	// モン魂合成: ベース、次にモン魂を選ぶ
	}

	public GameObject root_menu;		// 売却・強化・合成のボタン
	public GameObject root_sale;		// 売却の実行ボタン
	public UILabel label_sale;			// 選んだ数と売値
	public DialogSaleCation dialog_sale;

	private State state = State.List;
	/// <summary>
	/// Empty means no base chosen yet; TapStrength, TapMonster and OnFocusChange check it before
	/// touching materials.
	/// </summary>
	private string base_guid = string.Empty;

	private Layout_Select Select
	{
		get { return CommonLib.Singleton<Layout_Select>.Instance; }
	}

	public void Open()
	{
		state = State.List;
		base_guid = string.Empty;
		root_menu.SetActive(true);
		root_sale.SetActive(false);
		Select.gameObject.SetActive(false);

		Window_Item window = CommonLib.Singleton<Window_Item>.Instance;
		window.Open(Window_Item.Mode.HOME, OnTapItem, OnFocusChange);
		window.ResetFocus();
		window.label_caption.text = StringTable.SCENE_CAPTION_ITEM;

		// In List state the back button leaves the item screen for home.
		CommonLib.Singleton<Scene_Home>.Instance.SetBackButton(true, () =>
		{
			CommonLib.Singleton<Scene_Home>.Instance.OnClickHome();
		});

		// チュートリアル
		if (CommonLib.Singleton<SaveDataManager>.Instance.GetTutorialData((int)Tutorial.ITEM) <= 0)
		{
			CommonLib.Singleton<DialogManager>.Instance.OpenNavigator(() =>
			{
				CommonLib.Singleton<SaveDataManager>.Instance.SetTutorialData((int)Tutorial.ITEM, 1);
			}, ExcelData_Navigator.SceneType.TutorialItem);
		}
	}

	#region EventHandler
	public void OnClickSale()
	{
		state = State.Sale;
		root_menu.SetActive(false);
		root_sale.SetActive(true);
		CommonLib.Singleton<Window_Item>.Instance.ResetFocus();
		CommonLib.Singleton<Window_Item>.Instance.label_caption.text = StringTable.LAYOUT_ITEM_CAPTION_SALE;
		RefreshSale();
		CommonLib.Singleton<Scene_Home>.Instance.SetBackButton(true, Open);
	}

	public void OnClickSaleExec()
	{
		List<string> list = CommonLib.Singleton<Window_Item>.Instance.GetFocusItemGuid();
		// Focused guids are the items toggled in Sale state; with none focused the button does
		// nothing.
		if (list.Count <= 0)
		{
			return;
		}
		// The price is computed once and handed both to the dialog and to the confirm callback, so
		// the gold added equals the total shown. Only that callback removes the items, adds gold,
		// clears focus, reloads the current list type and saves; the last callback does nothing.
		int price = GetSalePrice(list);
		DialogSaleCation dialog = dialog_sale;
		dialog.gameObject.SetActive(true);
		dialog._CommonOpen();
		dialog.ActClose = () =>
		{
			dialog._CommonClose();
			dialog.gameObject.SetActive(false);
		};
		dialog.Set(list.Count, price, () =>
		{
			foreach (string guid in list)
			{
				ItemManager.Sub(guid);
			}
			SaveDataManager.Gold += price;
			CommonLib.Singleton<Window_Item>.Instance.ResetFocus();
			Window_Item.RefreshInventory(Window_Item.CurrentType);
			CommonLib.Singleton<SaveDataManager>.Instance.Save();
			RefreshSale();
		}, () => { });
	}

	public void OnClickStrength()
	{
		OpenSelect(State.Strength);
	}

	public void OnClickMonster()
	{
		OpenSelect(State.Monster);
	}

	// Layout_Select の強化開始ボタン
	public void OnClickStrengthStart()
	{
		// Needs a startable setup and a base below max level. If a material is high rarity, a
		// Confirm dialog is opened and ExecStrength runs only from its callback.
		if (!Select.IsStartStrength() || Select.IsBaseItemMaxLevel())
		{
			return;
		}
		if (Select.IsMaterialHighRareUpper())
		{
			CommonLib.Singleton<DialogManager>.Instance.OpenCommonMessage(DialogCommonMessage.Type.Confirm, StringTable.LAYOUT_ITEM_MATERIAL_CATION, () => { }, () => { Select.ExecStrength(); }, () => { });
			return;
		}
		Select.ExecStrength();
	}

	// Layout_Select の合成開始ボタン
	public void OnClickMonsterStart()
	{
		// ExecMonsterEnchant is passed as the action to run; whether it runs is decided inside
		// IsStartMonsterEnchant.
		Select.IsStartMonsterEnchant(Select.ExecMonsterEnchant);
	}

	// Layout_Select の枠のタップ: ベースなら選び直し、素材・モン魂なら外す
	public void OnTapSlot(Inventory_Item_Row _row)
	{
		// Taps on empty slots are ignored.
		if (string.IsNullOrEmpty(_row.CurrentGuid))
		{
			return;
		}
		Window_Item window = CommonLib.Singleton<Window_Item>.Instance;
		if (_row.is_strength)
		{
			// Tapping the base slot drops the base and every chosen material, returning to base
			// selection.
			base_guid = string.Empty;
			window.ResetFocus();
			Select.ResetData();
			window.label_caption.text = StringTable.LAYOUT_ITEM_CAPTION_STRENGTH;
		}
		else if (_row.is_material)
		{
			// Unfocusing the item and then rebuilding from the remaining focus removes it from the
			// slots.
			window.CancelFocusAtList(new List<string> { _row.CurrentGuid });
			Select.SetMaterialItem();
		}
		else if (_row.is_monster_material)
		{
			window.CancelFocusAtList(new List<string> { _row.CurrentGuid });
			Select.SetMaterialMonster(string.Empty);
		}
	}
	#endregion

	#region Method
	private void OpenSelect(State _state)
	{
		state = _state;
		base_guid = string.Empty;
		root_menu.SetActive(false);
		root_sale.SetActive(false);

		// 初めて開いた時に Layout_Select の Awake が枠を作る
		Select.gameObject.SetActive(true);
		// Only the panel for the chosen mode is shown, and the list is switched to equipment
		// because the base must be equipment.
		Select.root_strength.SetActive(_state == State.Strength);
		Select.root_monster_enchant.SetActive(_state == State.Monster);
		Select.ResetData();

		Window_Item.RefreshInventory(Window_Item.ListType.EQUIP);
		CommonLib.Singleton<Window_Item>.Instance.label_caption.text = StringTable.LAYOUT_ITEM_CAPTION_STRENGTH;
		CommonLib.Singleton<Scene_Home>.Instance.SetBackButton(true, Open);
	}

	private void OnTapItem(Item._Data _data)
	{
		switch (state)
		{
			case State.List:
				ItemManager.OpenDetail(_data.guid);
				break;
			case State.Sale:
				TapSale(_data);
				break;
			case State.Strength:
				TapStrength(_data);
				break;
			case State.Monster:
				TapMonster(_data);
				break;
		}
	}

	// 装備中・お気に入りは売れないので詳細を出す
	private void TapSale(Item._Data _data)
	{
		// Equipped or protected items open their details instead of being toggled.
		if (!IsFree(_data))
		{
			ItemManager.OpenDetail(_data.guid);
			return;
		}
		// Toggle, then redraw the focus and the count/price label.
		_data.is_select = !_data.is_select;
		CommonLib.Singleton<Window_Item>.Instance.RefreshFocus();
		RefreshSale();
	}

	// 装備品はまずベース。ベースがあれば装備品と強化素材アイテムを素材にする
	private void TapStrength(Item._Data _data)
	{
		bool is_equip = ExcelData_Item.IsEquipCategory(_data.ItemData.category);
		// With no base, only an equipment tap sets one; other taps are ignored.
		if (string.IsNullOrEmpty(base_guid))
		{
			if (is_equip)
			{
				SetBase(_data.guid);
			}
			return;
		}
		// Tapping the base itself or a locked item shows details.
		if (_data.guid == base_guid || !IsFree(_data))
		{
			ItemManager.OpenDetail(_data.guid);
			return;
		}
		// Materials must be equipment or STR_MATERIAL items.
		if (!is_equip && _data.ItemData.type != ExcelData_Item.Type.STR_MATERIAL)
		{
			return;
		}
		// Selecting is refused once STRENGTH_MATERIAL_NUM items are focused, while deselecting is
		// always allowed; e.g. with 5 focused, a sixth unselected item returns here.
		if (!_data.is_select && CommonLib.Singleton<Window_Item>.Instance.GetFocusItemGuid().Count >= STRENGTH_MATERIAL_NUM)
		{
			return;
		}
		_data.is_select = !_data.is_select;
		CommonLib.Singleton<Window_Item>.Instance.RefreshFocus();
		Select.SetMaterialItem();
	}

	// 装備品ならベース (選び直し)、モン魂なら合成する物 (1 つだけ)
	private void TapMonster(Item._Data _data)
	{
		// In Monster mode any equipment tap replaces the base, even when one is already set.
		if (ExcelData_Item.IsEquipCategory(_data.ItemData.category))
		{
			SetBase(_data.guid);
			return;
		}
		if (string.IsNullOrEmpty(base_guid) || _data.ItemData.type != ExcelData_Item.Type.MONSTER)
		{
			return;
		}
		if (!IsFree(_data))
		{
			ItemManager.OpenDetail(_data.guid);
			return;
		}
		Window_Item window = CommonLib.Singleton<Window_Item>.Instance;
		// Only one sphere at a time: the new state is computed, every selection is cleared with
		// ItemManager.ResetSelect, then the state is applied, so tapping the selected sphere
		// clears it.
		bool is_select = !_data.is_select;
		ItemManager.ResetSelect();
		_data.is_select = is_select;
		window.RefreshFocus();
		Select.SetMaterialMonster(is_select ? _data.guid : string.Empty);
	}

	// ベースを替えると選んでいた物は外す
	private void SetBase(string _guid)
	{
		// Re-tapping the current base keeps the chosen materials.
		if (_guid == base_guid)
		{
			return;
		}
		base_guid = _guid;
		Window_Item window = CommonLib.Singleton<Window_Item>.Instance;
		// Focus and Select data are cleared before the new base is set.
		window.ResetFocus();
		Select.ResetData();
		Select.SetStrengthItem(_guid);
		// Monster mode switches the list to consumables so spheres can be picked. Strength mode
		// keeps the list and tells the player when the base is already at max level.
		if (state == State.Monster)
		{
			window.label_caption.text = StringTable.LAYOUT_ITEM_CAPTION_MONSTER;
			Window_Item.RefreshInventory(Window_Item.ListType.CONSUME);
		}
		else
		{
			window.label_caption.text = Select.IsBaseItemMaxLevel() ? StringTable.LAYOUT_ITEM_CATION_BASE_MAX : StringTable.LAYOUT_ITEM_CAPTION_MATERIAL;
		}
	}

	// 選択が外から変わった時 (詳細でお気に入りにした)
	private void OnFocusChange()
	{
		switch (state)
		{
			case State.Sale:
				RefreshSale();
				break;
			case State.Strength:
				// Without a base there are no material slots to refresh.
				if (!string.IsNullOrEmpty(base_guid))
				{
					Select.SetMaterialItem();
				}
				break;
			case State.Monster:
				if (!string.IsNullOrEmpty(base_guid))
				{
					Select.SetMaterialMonster(string.Empty);
				}
				break;
		}
	}

	private void RefreshSale()
	{
		List<string> list = CommonLib.Singleton<Window_Item>.Instance.GetFocusItemGuid();
		// Reads count / total price plus suffix; e.g. three items selling for 100, 50 and 50 give
		// "3 / 200".
		label_sale.text = list.Count + " / " + GetSalePrice(list) + StringTable.DIALOG_BUY_ITEM_JW;
	}

	private static int GetSalePrice(List<string> _list)
	{
		int price = 0;
		foreach (string guid in _list)
		{
			// Sums price_sell over the guids; an empty list gives 0.
			price += ItemManager.GetItemData(guid).ItemData.price_sell;
		}
		return price;
	}

	// 売却・素材にできる (装備していない、お気に入りでない)
	private static bool IsFree(Item._Data _data)
	{
		// Free means not in any equip slot and not protected.
		return _data.equip_type == PlayerManager.EquipType.None && !_data.is_protect;
	}
	#endregion

	#region BaseTask
	public override void DoInit()
	{
		// The sale dialog starts hidden.
		dialog_sale.gameObject.SetActive(false);
	}

	public override bool DoBack()
	{
		// Back first closes an open sale dialog, then returns a sub-mode to the list; only in List
		// is back left to the caller by returning false.
		if (dialog_sale.gameObject.activeSelf)
		{
			dialog_sale.OnClickClose();
			return true;
		}
		// 売却・強化・合成から一覧へ
		if (state != State.List)
		{
			Open();
			return true;
		}
		return false;
	}
	#endregion
}
