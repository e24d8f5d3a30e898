/*
 * Fills one shop row from an item record. It creates an ItemUnit child once and reuses it, sets
 * the name, the price and a currency icon chosen by buy type, and moves the icon by the price's
 * text length. For items that are not consumables, it shows the largest of five stats scaled by
 * 10. The buy button checks the equip slot count and then the consume slot count before it opens
 * the buy dialog. The detail button opens the item's details by id.
 */
using System;
using CommonLib;
using UnityEngine;

public class Shop_ItemList_Row : MonoBehaviour
{
    public UILabel      label_name;
    public UILabel      label_price;
    public UILabel      label_status;
    public UISprite     sp_icon;        

    /// <summary>
    /// Kept so OnClickBuy and OnClickDetail act on the last item passed to SetData; it is null
    /// before the first call.
    /// </summary>
    private ExcelData_Item.ItemData     data;
    private ItemUnit                    item_unit;

    /// <summary>
    /// Icon shift per character of price text.
    /// </summary>
    private readonly float                          offset_icon         = 30.0f;
    private readonly Vector3                        pos_icon_def        = new Vector3(156.0f, -51.0f, 0.0f);
    private readonly Vector3                        pos_item_unit       = new Vector3(-348.0f, 0.0f, 0.0f);

    private enum Status
    {
        ATK,
        DEF,
        MAT,
        MDF,
        SPD,

        _MAX,
    }

    /*===========================================================================*/

    public void SetData( ExcelData_Item.ItemData _data )
    {
        this.data       = _data;

        // 유닛 셋팅
        if (this.item_unit == null)
        {
            // Made only on the first call and reused afterwards, so repeated SetData calls never
            // stack units.
            GameObject item_unit = PrefabManager.CreateInstance( this.gameObject, PrefabManager.LIST_ITEM_UNIT );
            item_unit.transform.SetLocalPosition( this.pos_item_unit );
            this.item_unit  = item_unit.GetComponent<ItemUnit>();
        }
        this.item_unit.SetData( _data );
        this.item_unit.col.enabled  = false;


        // 이름, 가격, 능력치
        this.label_name.text    = _data.name;
        // Any other buy type leaves the price text and icon from the previous item.
        switch( this.data.buy_type )
        {
        case ExcelData_Item.BuyType.JEWEL:           
            this.label_price.text   = this.data.price_buy.ToString(); 
            this.sp_icon.spriteName = "dp_coin";
            break;

        case ExcelData_Item.BuyType.IAB_CURRENCY:
            this.label_price.text   = this.data.price_buy.ToString(); 
            this.sp_icon.spriteName = "Jewel";
            break;
        }

        // 화폐 이미지의 위치를 조정 해준다
        this.sp_icon.transform.SetLocalPositionX( this.pos_icon_def.x - this.offset_icon * this.label_price.text.Length );


        // Consumables show no stat line and stop here.
        if( this.data.category == ExcelData_Item.Category.CONSUME )
        {
            this.label_status.text  = string.Empty;
            return;
        }

        // Values are scaled by 10 before comparing, and the scaled number is the one displayed.
        int[] array_status  = new int[(int)Status._MAX];
        array_status[(int)Status.ATK]   = _data.atk * 10;
        array_status[(int)Status.DEF]   = _data.def * 10;
        array_status[(int)Status.MAT]   = _data.mat * 10;
        array_status[(int)Status.MDF]   = _data.mdf * 10;
        array_status[(int)Status.SPD]   = _data.spd * 10;
        
        int index   = 0;
        // Strict > keeps the earliest stat on ties, in ATK..SPD order: atk 3, def 5, mat 5 give
        // 30, 50, 50, and DEF 50 is shown. All zeros show ATK 0.
        for( int i=1; i<(int)Status._MAX; i++ )
        {
            if( array_status[i] > array_status[index] )
                index   = i;
        }

        switch( (Status)index )
        {
        // Each template's "<num>" placeholder receives the scaled value.
        case Status.ATK: this.label_status.text = StringTable.LAYOUT_ITEM_SHOP_STATUS_ATK.Replace("<num>", array_status[index].ToString() );    break;
        case Status.DEF: this.label_status.text = StringTable.LAYOUT_ITEM_SHOP_STATUS_DEF.Replace("<num>", array_status[index].ToString() );    break;
        case Status.MAT: this.label_status.text = StringTable.LAYOUT_ITEM_SHOP_STATUS_MAT.Replace("<num>", array_status[index].ToString() );    break;
        case Status.MDF: this.label_status.text = StringTable.LAYOUT_ITEM_SHOP_STATUS_MDF.Replace("<num>", array_status[index].ToString() );    break;
        case Status.SPD: this.label_status.text = StringTable.LAYOUT_ITEM_SHOP_STATUS_SPD.Replace("<num>", array_status[index].ToString() );    break;
        }
    }

    /*===========================================================================*/

    public void OnClickBuy()
    {
        // Blocks only when current exceeds max, so equal counts pass. In the dialog, yes opens the
        // shop, no opens the item screen, and close does nothing.
        if( SaveDataManager.ItemEquipSlotCurrent > SaveDataManager.ItemEquipSlotMax )
        {
            Action act_yes  = () => 
            {
                Singleton<Scene_Home>.Instance.OnClickShop();
            };
            Action act_no   = () => 
            {
                Singleton<Scene_Home>.Instance.OnClickItem();
            };

            Action act_close    = () =>
            {
            };


            Singleton<DialogManager>.Instance.OpenCommonMessage( DialogCommonMessage.Type.Slot_Select, StringTable.SHOTAGE_ITEM_EQUIP_SLOT, act_close, act_yes, act_no );
            return;
        }

        // Checked only after the equip slot check passes.
        if( SaveDataManager.ItemConsumeSlotCurrent > SaveDataManager.ItemConsumeSlotMax )
        {
            Action act_yes  = () => 
            {
                Singleton<Scene_Home>.Instance.OnClickShop();
            };
            Action act_no   = () => 
            {
                Singleton<Scene_Home>.Instance.OnClickItem();
            };

            Action act_close    = () =>
            {
            };


            Singleton<DialogManager>.Instance.OpenCommonMessage( DialogCommonMessage.Type.Slot_Select, StringTable.SHOTAGE_ITEM_CONSUME_SLOT, act_close, act_yes, act_no );
            return;
        }

        // 구입 팝업 띄우기
        Singleton<DialogManager>.Instance.OpenItemBuy( this.data );
    }

    public void OnClickDetail()
    {
        // Requires SetData to have run first; otherwise data is null.
        ItemManager.OpenDetail( this.data.id );
    }
}
