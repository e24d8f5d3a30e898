/*
 * Purchase dialog for one item, where the player picks a quantity from 1 to 99. Refresh shows the
 * total and blocks the buy button when funds are short. OnClickBuy hides this dialog and asks for
 * confirmation through a common message. DoInit must run before SetData, because DoInit creates
 * the ItemUnit. A Gold-priced purchase is applied locally at once, while an Orb-priced one goes
 * through StartConnect first and is applied only on success.
 */
using UnityEngine;
using System;

public class DialogItemBuy : DialogBase
{
    const int BUY_MAX = 99;
    const int BUY_MIN = 1;
    public UILabel label_name;
    public UILabel label_num;
    public UILabel label_total;
    public UILabel label_cation;

    public BoxCollider col_button_buy;

    /// <summary>
    /// Created in DoInit and null until then.
    /// </summary>
    ItemUnit item_unit;

    int cnt;
    ExcelData_Item.ItemData data;

    static UnityEngine.Vector3 pos_item_unit = new UnityEngine.Vector3(-274, 334, 0);
    static UnityEngine.Vector3 size_item_unit = new UnityEngine.Vector3(1.2f, 1.2f, 0);

    public void SetData(ExcelData_Item.ItemData _data)
    {
        data = _data;
        // Each new item starts at a quantity of one.
        cnt = 1;

        item_unit.SetData(_data);
        label_name.text = _data.name;
        label_num.text = cnt.ToString();
        Refresh();
    }

    void Refresh()
    {
        switch(data.buy_type)
        {
            case ExcelData_Item.BuyType.JEWEL:
                label_total.text = StringTable.DIALOG_BUY_ITEM_TOTAL + (data.price_buy * cnt) + StringTable.DIALOG_BUY_ITEM_JW;
                // Example: a price of 150 and a quantity of 3 give 450; with 400 Gold the buy
                // collider is disabled and the shortage caution is shown.
                if (data.price_buy * cnt > SaveDataManager.Gold)
                {
                    col_button_buy.enabled = false;
                    label_cation.enabled = true;
                    label_cation.text = StringTable.SHORTAGE_JW;
                }
                else
                {
                    col_button_buy.enabled = true;
                    label_cation.enabled = false;
                }
                break;

            case ExcelData_Item.BuyType.IAB_CURRENCY:
                label_total.text = StringTable.DIALOG_BUY_ITEM_TOTAL + (data.price_buy * cnt) + StringTable.DIALOG_BUY_ITEM_DP;
                // The same check runs against Orb for the other currency. Any other buy type
                // leaves the button and the caution as they were.
                if (data.price_buy * cnt > SaveDataManager.Orb)
                {
                    col_button_buy.enabled = false;
                    label_cation.enabled = true;
                    label_cation.text = StringTable.SHORTAGE_DP;
                }
                else
                {
                    col_button_buy.enabled = true;
                    label_cation.enabled = false;
                }
                break;
        }

        label_num.text = cnt.ToString();
    }

    public void OnClickClose()
    {
        act_close();
    }

    public void OnClickBuy()
    {
        // The chain flag and IsOpen change before the confirmation opens. This dialog is only
        // hidden, so its fields stay available to the callbacks.
        CommonLib.Singleton<DialogManager>.Instance.ChainSet(true);
        this.gameObject.SetActive(false);
        CommonLib.Singleton<DialogManager>.Instance.IsOpen = false;

        string type = string.Empty;
        switch(data.buy_type)
        {
            case ExcelData_Item.BuyType.JEWEL:
                type = StringTable.DIALOG_BUY_ITEM_JW;
                break;

            case ExcelData_Item.BuyType.IAB_CURRENCY:
                type = StringTable.DIALOG_BUY_ITEM_DP;
                break;
        }

        // Of the three callbacks, the first does nothing, the second carries out the purchase, and
        // the third clears the chain flag and closes.
        CommonLib.Singleton<DialogManager>.Instance.OpenCommonMessage(

            DialogCommonMessage.Type.Confirm, 
            StringTable.LAYOUT_ITEM_BUY_CATION
            .Replace("<item>", data.name)
            .Replace("<num>", cnt.ToString())
            .Replace("<price>", (data.price_buy * cnt).ToString() + type), () => { },
            
            () => 
            {
                // data and cnt are read when this callback runs, not when Buy was pressed.
                act_close();
                switch(data.buy_type)
                {
                    //ゴールド
                    case ExcelData_Item.BuyType.JEWEL:
                        // Gold is deducted and one item is added per unit, all locally with no
                        // server round-trip.
                        SaveDataManager.Gold -= data.price_buy * cnt;

                        for(int i=0;i<cnt;i++)
                        {
                            ItemManager.Add(data.id);
                        }
                        CommonLib.Singleton<DialogManager>.Instance.ChainSet(false);
                        CommonLib.Singleton<DialogManager>.Instance.CloseFade();
                        CommonLib.Singleton<AudioManager>.Instance.PlaySe(AudioManager.SE.CoinTap);
                        break;

                    
                    //課金通貨
                    case ExcelData_Item.BuyType.IAB_CURRENCY:
                        CommonLib.Singleton<DialogManager>.Instance.ChainSet(true);
                        CommonLib.Singleton<DialogManager>.Instance.CloseWait(() =>
                        {
                            // CallSetOrb sends the reduced Orb balance. On failure the game loads
                            // the title scene without deducting or granting anything.
                            CommonLib.Singleton<DialogManager>.Instance.StartConnect((NiftyNetwork.ReturnData _data) =>
                            {
                                if (!_data.success)
                                {
                                    CommonLib.Singleton<Layout_Etc>.Instance.LoadTitleScene();//タイトル画面に移動
                                }
                                else
                                {
                                    // Orb is lowered and the items are added locally only after
                                    // the server reports success.
                                    SaveDataManager.Orb -= data.price_buy * cnt;
                                    for (int i = 0; i < cnt; i++)
                                    {
                                        ItemManager.Add(data.id);
                                    }
                                    CommonLib.Singleton<DialogManager>.Instance.ChainSet(false);
                                    CommonLib.Singleton<DialogManager>.Instance.CloseFade();
                                    CommonLib.Singleton<AudioManager>.Instance.PlaySe(AudioManager.SE.CoinTap);
                                }
                            }).CallSetOrb(SaveDataManager.Orb - data.price_buy * cnt);
                        });    
                        break;
                }
            },

            () =>
            {
                CommonLib.Singleton<DialogManager>.Instance.ChainSet(false);
                act_close();
            }
            );
    }

    public void OnClickAdd()
    {
        // Stops at BUY_MAX: at 99, pressing add does nothing.
        if (BUY_MAX > cnt)
        {
            cnt++;
            Refresh();
        }
    }

    public void OnClickSub()
    {
        // Stops at BUY_MIN, so the quantity never drops below one.
        if(BUY_MIN < cnt)
        {
            cnt--;
            Refresh();
        }
    }

    public override void DoInit()
    {
        // Builds the item icon under this dialog at a fixed position and a scale of 1.2.
        GameObject	obj	= PrefabManager.CreateInstance(gameObject, PrefabManager.LIST_ITEM_UNIT);

        obj.transform.SetLocalPosition(pos_item_unit);
        obj.transform.SetLocalScale(size_item_unit);

        item_unit = obj.GetComponent<ItemUnit>();
    }
}
