/*
 * Keeps the player's item inventory as a list of entries, each holding a generated guid, a
 * database item id, an entry_idx order value and an equip type. It also drives a detail dialog for
 * one item. DoInit must run first: it loads the list from save data or starts an empty one, and
 * every static member reaches the list through the singleton instance. Add, Sub and
 * SetInitialEquip change the list, the lookup methods read it against DatabaseManager.Item, and
 * DataString turns it back into a string. The OpenDetail overloads show the dialog, and
 * CloseDetail hides it, either directly or through DoBack.
 */
using UnityEngine;
using System.Collections.Generic;


public class ItemManager : CommonLib.Singleton<ItemManager>
{
    public UISprite sp_fade;
    public Item_Detail item_detail;
    public GameObject obj_item_detail;
    public UIPanel root_panel;

    public static string DataString
    {
        get
        {
            // Reading this property calls ResetSelect on the live list before serializing, so it
            // changes state as well as reading it.
            instance.item_list.ResetSelect();
            return FileConv.ToString<Item>(instance.item_list);
        }
    }

    public static void ResetSelect()
    {
        instance.item_list.ResetSelect();
    }

    public static string Add(int _item_id)
    {

        // The new entry's entry_idx is one more than the highest one present, or 0 when the list
        // is empty. With entries 0, 1 and 4 it becomes 5.
        int max_entry_idx = 0;

        for (int i = 0; i < instance.item_list.list.Count; i++) {

            if (instance.item_list.list[i].entry_idx >= max_entry_idx) {
                max_entry_idx = instance.item_list.list[i].entry_idx + 1;
            }
        }

        // エクセルからデータ取得
        ExcelData_Item item_data = DatabaseManager.Item;

        // Sheets are searched in order and only the first entry with a matching id is added. If no
        // sheet has the id, nothing is added and an empty string is returned.
        for (int idx_1 = 0; idx_1 < item_data.SheetCnt; idx_1++)
        {
            for (int idx_2 = 0; idx_2 < item_data.GetItemCntInSheet(idx_1); idx_2++)
            {
                ExcelData_Item.ItemData data = item_data.GetItemDataAtIdx(idx_1, idx_2);

                if (data.id == _item_id)
                {
                    Item._Data add_data = new Item._Data();

                    // An "N" format guid is 32 hex digits with no hyphens. A new one is drawn
                    // until it differs from every guid already in the list.
                    string guid = string.Empty;
                    bool is_ok = false;


                    // ガイドを作る
                    while (!is_ok)
                    {
                        // 固有IDをつくる
                        guid = System.Guid.NewGuid().ToString("N");
                        is_ok = true;

                        // 作ったidがかぶってないかチェック
                        for (int i = 0; i < instance.item_list.list.Count; i++)
                        {
                            if (string.Compare(guid, instance.item_list.list[i].guid) == 0)
                            {
                                is_ok = false;
                            }
                        }
                    }

                    add_data.guid = guid;
                    add_data.item_id = data.id;
                    add_data.entry_idx = max_entry_idx;

                    instance.item_list.list.Add(add_data);

                    // The returned guid is the key that Sub(string), CheckGuid, SetEquip,
                    // GetItemData and OpenDetail(string) use to find this entry.
                    return guid;
                }
            }
        }

        return string.Empty;
    }

    public static void Sub(string _guid)
    {
        foreach (Item._Data data in instance.item_list.list)
        {
            if (string.Compare(_guid, data.guid) == 0)
            {
                // After the entry is removed, every later entry_idx moves down by one to close the
                // gap. Removing 1 from 0, 1, 2 leaves 0 and 1.
                int entry_idx = data.entry_idx;

                instance.item_list.list.Remove(data);

                // entry_idxを整える
                for (int i = 0; i < instance.item_list.list.Count; i++) {
                    if (instance.item_list.list[i].entry_idx > entry_idx) {

                        instance.item_list.list[i].entry_idx--;
                    }
                }

                // The loop must stop right after Remove, because continuing a foreach over a List
                // that has changed throws InvalidOperationException.
                break;
            }
        }
    }

    /// <summary>
    /// Removes only the first entry with this database id, whichever copy that is, and reports
    /// whether one was found.
    /// </summary>
    public static bool Sub(int _id)
    {
        foreach (Item._Data data in instance.item_list.list)
        {
            if (_id == data.item_id)
            {
                int entry_idx = data.entry_idx;

                instance.item_list.list.Remove(data);

                // entry_idxを整える
                for (int i = 0; i < instance.item_list.list.Count; i++) {
                    if (instance.item_list.list[i].entry_idx > entry_idx) {

                        instance.item_list.list[i].entry_idx--;
                    }
                }

                // Returning here also keeps the foreach from continuing after the list has
                // changed.
                return true;
            }
        }
        return false;
    }

    public static bool CheckGuid(string _guid)
    {
        foreach (Item._Data data in instance.item_list.list)
        {
            if (string.Compare(_guid, data.guid) == 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Only equip_type changes here. Every entry whose guid matches gets the new type, and nothing
    /// happens when no guid matches.
    /// </summary>
    public static void SetEquip(string _guid, PlayerManager.EquipType _type)
    {
        Item._Data set_data = null;

        for (int i = 0; i < instance.item_list.list.Count; i++)
        {
            set_data = instance.item_list.list[i];

            if (string.Compare(set_data.guid, _guid) == 0)
            {
                set_data.equip_type = _type;
                instance.item_list.list[i] = set_data;
            }
        }


    }

    public static void OpenDetail(string _guid)
    {


        // All three OpenDetail overloads follow the same order: dim the background, fill the
        // dialog, make the panel visible, then grow the dialog from zero to full scale.
        instance.sp_fade.alpha = WindowDefine.COMMON_OPEN_FADE_ALPHA;
        // This overload passes the guid with null data, while the next one passes the data itself
        // with an empty guid.
        instance.item_detail.SetData(_guid, null);

        instance.root_panel.alpha = 1;
        instance.item_detail.transform.SetLocalScaleToZero();
        iTween.ScaleTo(instance.item_detail.gameObject, iTween.Hash("x", 1.0f, "y", 1.0f, "time", WindowDefine.COMMON_DIALOG_SPPED, "easetype", iTween.EaseType.easeOutExpo));
    }

    public static void OpenDetail(Item._Data _data)
    {


        instance.sp_fade.alpha = WindowDefine.COMMON_OPEN_FADE_ALPHA;
        instance.item_detail.SetData(string.Empty, _data);

        instance.root_panel.alpha = 1;
        instance.item_detail.transform.SetLocalScaleToZero();
        iTween.ScaleTo(instance.item_detail.gameObject, iTween.Hash("x", 1.0f, "y", 1.0f, "time", WindowDefine.COMMON_DIALOG_SPPED, "easetype", iTween.EaseType.easeOutExpo));
    }

    public static void OpenDetail(int _item_id)
    {


        instance.sp_fade.alpha = WindowDefine.COMMON_OPEN_FADE_ALPHA;
        instance.item_detail.SetData(_item_id);

        instance.root_panel.alpha = 1;
        instance.item_detail.transform.SetLocalScaleToZero();
        iTween.ScaleTo(instance.item_detail.gameObject, iTween.Hash("x", 1.0f, "y", 1.0f, "time", WindowDefine.COMMON_DIALOG_SPPED, "easetype", iTween.EaseType.easeOutExpo));
    }

    public void CloseDetail()
    {
        // With ignoreTimeScale off, the fade runs on scaled time and halts while Time.timeScale is
        // 0.
        TweenAlpha tw = TweenAlpha.Begin(instance.sp_fade.gameObject, WindowDefine.COMMON_DIALOG_SPPED, WindowDefine.COMMON_CLOSE_FADE_ALPHA);
        tw.ignoreTimeScale = false;
        iTween.ScaleTo(instance.item_detail.gameObject, iTween.Hash("x", 0.0f, "y", 0.0f, "time", WindowDefine.COMMON_DIALOG_SPPED, "easetype", iTween.EaseType.easeInExpo));
        // root_panel stays visible until the scale-down time has passed. During that time DoBack
        // still sees alpha above 0 and can call CloseDetail again.
        TaskManager.WaitAfterExec(WindowDefine.COMMON_DIALOG_SPPED, () =>
        {
            root_panel.alpha = 0;
        });

        // This runs at once, before the closing animation has finished.
        Window_Item.Instance.CheckFavoriteFocus();
    }


    private Item item_list;

    public static Item._Data GetItemData(string _guid)
    {
        foreach (Item._Data data in instance.item_list.list)
        {
            if (string.Compare(_guid, data.guid) == 0)
            {
                return data;
            }
        }

        // A guid that is not found yields a new entry with item_id 0 rather than null, so callers
        // have to test item_id.
        Item._Data err_data = new Item._Data();
        err_data.item_id = 0;
        return err_data;
    }


    public static int GetItemCntAtId(int _item_id)
    {
        int count = 0;

        foreach (Item._Data data in instance.item_list.list)
        {
            if (_item_id == data.item_id)
            {
                count++;
            }
        }

        return count;
    }

    public static List<Item._Data> GetAllItemData()
    {
        // This is the live list, not a copy, so changes made by the caller change the inventory
        // and what DataString returns.
        return instance.item_list.list;
    }

    public static List<Item._Data> GetArrayItem(ExcelData_Item.Category _category)
    {
        List<Item._Data> data_list = new List<Item._Data>();

        // 指定カテゴリを抽出

        foreach (Item._Data data in instance.item_list.list)
        {
            // Each entry's category comes from a database lookup by its item id.
            if (_category == DatabaseManager.Item.GetItemDataAtId(data.item_id).category)
            {
                data_list.Add(data);
            }
        }

        return data_list;
    }

    public static List<Item._Data> GetArrayItemAtEquip()
    {
        List<Item._Data> data_list = new List<Item._Data>();

        // 指定カテゴリを抽出

        foreach (Item._Data data in instance.item_list.list)
        {
            // Only the six equipment categories are kept; entries in any other category, such as
            // CONSUME, are left out.
            if ((DatabaseManager.Item.GetItemDataAtId(data.item_id).category == ExcelData_Item.Category.WEAPON)
                || (DatabaseManager.Item.GetItemDataAtId(data.item_id).category == ExcelData_Item.Category.SHIELD)
                || (DatabaseManager.Item.GetItemDataAtId(data.item_id).category == ExcelData_Item.Category.HELMET)
                || (DatabaseManager.Item.GetItemDataAtId(data.item_id).category == ExcelData_Item.Category.GAUNTLET)
                || (DatabaseManager.Item.GetItemDataAtId(data.item_id).category == ExcelData_Item.Category.ARMOR)
                || (DatabaseManager.Item.GetItemDataAtId(data.item_id).category == ExcelData_Item.Category.SHOES)
                )
            {
                data_list.Add(data);
            }
        }

        return data_list;
    }

    public static List<Item._Data> GetArrayItemAtConsume()
    {
        List<Item._Data> data_list = new List<Item._Data>();

        // 指定カテゴリを抽出
        foreach (Item._Data data in instance.item_list.list)
        {
            if (DatabaseManager.Item.GetItemDataAtId(data.item_id).category == ExcelData_Item.Category.CONSUME)
            {
                data_list.Add(data);
            }
        }


        return data_list;
    }

    /// <summary>
    /// For every database item marked INIT_EQUIP, adds a new entry and equips it when its slot is
    /// empty, then saves. It uses item_list directly, so DoInit must have run first.
    /// </summary>
    public void SetInitialEquip()
    {
        ExcelData_Item item_data = DatabaseManager.Item;
        for (int idx_1 = 0; idx_1 < item_data.SheetCnt; idx_1++)
        {
            for (int idx_2 = 0; idx_2 < item_data.GetItemCntInSheet(idx_1); idx_2++)
            {
                ExcelData_Item.ItemData data = item_data.GetItemDataAtIdx(idx_1, idx_2);

                if (data.special_type == ExcelData_Item.Special.INIT_EQUIP)
                {
                    Item._Data add_data = new Item._Data();

                    string guid = string.Empty;
                    bool is_ok = false;


                    // ガイドを作る
                    while (!is_ok)
                    {
                        // 固有IDをつくる
                        guid = System.Guid.NewGuid().ToString("N");
                        is_ok = true;

                        // 作ったidがかぶってないかチェック
                        for (int i = 0; i < item_list.list.Count; i++)
                        {
                            if (string.Compare(guid, item_list.list[i].guid) == 0)
                            {
                                is_ok = false;
                            }
                        }
                    }

                    add_data.guid = guid;
                    add_data.item_id = data.id;
                    // Each starting item takes the next entry_idx, as Add gives it.
                    add_data.entry_idx = item_list.list.Count;

                    item_list.list.Add(add_data);

                    // A weapon takes the first empty ArrayEquip slot of 0, 1 and 2. Every other
                    // category has one slot, from 3 for shield to 7 for shoes. If that slot is
                    // already filled, the item stays in the list unequipped.
                    switch (data.category)
                    {
                        case ExcelData_Item.Category.WEAPON:

                            if (string.IsNullOrEmpty(PlayerManager.ArrayEquip[0]))
                            {
                                PlayerManager.SetEquip(PlayerManager.EquipType.Weapon_Slot_1, guid, false);
                            }
                            else if (string.IsNullOrEmpty(PlayerManager.ArrayEquip[1]))
                            {
                                PlayerManager.SetEquip(PlayerManager.EquipType.Weapon_Slot_2, guid, false);
                            }
                            else if (string.IsNullOrEmpty(PlayerManager.ArrayEquip[2]))
                            {
                                PlayerManager.SetEquip(PlayerManager.EquipType.Weapon_Slot_3, guid, false);
                            }

                            break;

                        case ExcelData_Item.Category.SHIELD:

                            if (string.IsNullOrEmpty(PlayerManager.ArrayEquip[3]))
                            {
                                PlayerManager.SetEquip(PlayerManager.EquipType.Shield, guid, false);
                            }

                            break;

                        case ExcelData_Item.Category.HELMET:

                            if (string.IsNullOrEmpty(PlayerManager.ArrayEquip[4]))
                            {
                                PlayerManager.SetEquip(PlayerManager.EquipType.Helmet, guid, false);
                            }

                            break;

                        case ExcelData_Item.Category.ARMOR:

                            if (string.IsNullOrEmpty(PlayerManager.ArrayEquip[5]))
                            {
                                PlayerManager.SetEquip(PlayerManager.EquipType.Armor, guid, false);
                            }

                            break;

                        case ExcelData_Item.Category.GAUNTLET:

                            if (string.IsNullOrEmpty(PlayerManager.ArrayEquip[6]))
                            {
                                PlayerManager.SetEquip(PlayerManager.EquipType.Gauntlet, guid, false);
                            }

                            break;

                        case ExcelData_Item.Category.SHOES:

                            if (string.IsNullOrEmpty(PlayerManager.ArrayEquip[7]))
                            {
                                PlayerManager.SetEquip(PlayerManager.EquipType.Shoes, guid, false);
                            }

                            break;

                    }
                }
            }
        }


        // Save is called once, after all starting items have been added and equipped.
        SaveDataManager.Instance.Save();

    }




    public override void DoInit()
    {

        // Without saved item data, the inventory starts empty.
        if (SaveDataManager.IsItemData)
        {
            item_list = FileConv.ToObject<Item>(SaveDataManager.ItemDataString);
        }
        else
        {
            item_list = new Item();
        }

		UIRect rect = sp_fade.GetComponent<UIRect>();
		Vector3 pos = rect.transform.localPosition;
		// over_width is how far manualHeight times ScreenManager.Aspect exceeds manualWidth. With
		// manualHeight 1280, Aspect 0.75 and manualWidth 720, it is 960 - 720 = 240, so the fade
		// sprite is widened to 960.
		float over_width = ScreenManager.UI_Root.manualHeight * ScreenManager.Aspect - ScreenManager.UI_Root.manualWidth;
		if (over_width > 0)
		{
			rect.SetRect(0,0,ScreenManager.UI_Root.manualHeight*ScreenManager.Aspect, sp_fade.height);
			// The position read before SetRect is put back, so only the sprite's size changes.
			rect.transform.localPosition = pos;
		}
		
        // The panel starts hidden because DoBack treats any alpha above 0 as an open dialog.
        root_panel.alpha = 0;
    }

    /// <summary>
    /// Returns true when a back press closed the item dialog, and false when the panel was already
    /// hidden.
    /// </summary>
    public override bool DoBack()
    {
        if (root_panel.alpha > 0)
        {
            CloseDetail();
            return true;
        }
        return false;
    }

}
