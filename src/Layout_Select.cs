/*
 * Drives a screen for strengthening an item with material items, or enchanting it with a monster
 * sphere. Awake builds a base-item slot, five material slots, an enchant icon and a sphere slot.
 * SetStrengthItem, SetMaterialItem and SetMaterialMonster fill these slots, compute the exp gain
 * (add_exp) and gold cost (request_jw), and call RefreshData to redraw labels and pick which start
 * button pulses. IsStartStrength or IsStartMonsterEnchant validate, then ExecStrength or
 * ExecMonsterEnchant consume the materials, play flying effects and schedule timed callbacks.
 * Those callbacks animate exp through _UpdateExpValue, deduct gold and reset the slots, sharing
 * add_exp, current_exp, is_level_up and the current_param_* snapshot.
 */
using UnityEngine;
using CommonLib;

/// <summary>
/// 強化アイテム選択スクリプト.
/// </summary>
public class Layout_Select : Singleton<Layout_Select>
{
    /// <summary>
    /// Horizontal spacing of the material slots built in Awake: slot i sits at x = -375 + 187 * i,
    /// so slot 4 is at 373.
    /// </summary>
    const float      STRENGTH_OFFSET_X     = 187.0f;
    /// <summary>
    /// Number of material slots Awake creates; SetMaterialItem fills at most this many from the
    /// focus list.
    /// </summary>
    const int        STRENGTH_MATERIAL_NUM = 5;
    /// <summary>
    /// Fixed gold cost of a monster enchant, checked in IsStartMonsterEnchant, shown in RefreshData
    /// and deducted at the end of ExecMonsterEnchant.
    /// </summary>
    const int        MONSTER_ENCHANT_JW    = 5000;
    /// <summary>
    /// Gold per material per base-item level, multiplied with MATERIAL_LEVEL_MAG in
    /// SetMaterialItem.
    /// </summary>
    const int        MATERIAL_JW_UNIT      = 60;
    const float      MATERIAL_LEVEL_MAG    = 1.1f;

    /// <summary>
    /// ルート種別
    /// </summary>
    public enum Root
    {
        Strength,
        Monster_Enchant,
    }

    //UI TRANS--------------------------------------------------------------
    public GameObject     root_base_item;
    public GameObject     root_strength;
    public GameObject     root_monster_enchant;
    
    public GameObject     strength_frame;
    public GameObject     enchant_frame;
    public GameObject     root_icon_monster;

    /// <summary>
    /// Indexed by the integer value of Item.CalcState in RefreshData, so element order must follow
    /// ATK, DEF, MAT, MDF, SPD as that enum orders them.
    /// </summary>
    public UILabel[]      array_label_up;
    public UILabel        label_atk;
    public UILabel        label_def;
    public UILabel        label_mat;
    public UILabel        label_mdf;
    public UILabel        label_spd;
    public UILabel        label_cost;
    public UILabel        label_level;
    public UILabel        label_next_exp;
    public UISlider       slider_exp_current;
    public UISlider       slider_exp_add;
    public UILabel        label_add_exp;
    public UILabel        label_request_jw;

    public GameObject     root_after;
    public UILabel        label_level_after;

    public UILabel        label_monster_enchant_name;
    public UILabel        label_request_jw_monster;

    public TweenScale     tw_scale_strength_start_button;
    public TweenScale     tw_scale_enchant_start_button;

    //MEMBER-------------------------------------
    Vector3         pos_base_item_unit     = new Vector3( -359.0f, 60.0f, 0.0f );
    /// <summary>
    /// Position of the first material slot; later slots shift right by STRENGTH_OFFSET_X.
    /// </summary>
    Vector3         pos_strength_item_unit = new Vector3( -375.0f, -55.0f, 0.0f );
    /// <summary>
    /// Only the y component is used when Awake places the sphere slot.
    /// </summary>
    Vector3         pos_monster_enchant_unit = new Vector3( 0.0f, -192.0f, 0.0f );

    Vector3         size_base_item_unit = new Vector3(1.175f, 1.175f, 0.0f );

    /// <summary>
    /// Stats (times 10) captured just before the exp animation; RefreshData subtracts them from the
    /// live values to show the gain.
    /// </summary>
    int             current_param_atk = 0;
    int             current_param_def = 0;
    int             current_param_mat = 0;
    int             current_param_mdf = 0;
    int             current_param_spd = 0;

    /// <summary>
    /// Set on the first level gained during one exp animation, so the up labels are shown once;
    /// RefreshData only writes gains while it is true.
    /// </summary>
    bool            is_level_up = false;
    /// <summary>
    /// Exp the set materials will add; _UpdateExpValue decreases it as the animation applies exp,
    /// and it returns to 0 when the animation finishes.
    /// </summary>
    int             add_exp     = 0;
    /// <summary>
    /// Gold cost of the current strengthening, computed in SetMaterialItem and deducted only in
    /// ExecStrength's final callback.
    /// </summary>
    int             request_jw  = 0;
    /// <summary>
    /// Exp value last applied by the animation, used to turn each tween value into an increment.
    /// </summary>
    int             current_exp = 0;

    /// <summary>
    /// End point of the flying material effects for strengthening; bez_target_pos_m is the end
    /// point used for monster enchant.
    /// </summary>
    Vector3         bez_target_pos = new Vector3(-355.0f, 447.0f, 0.0f);
    Vector3         bez_target_pos_m = new Vector3(-355.0f, 305.0f, 0.0f);


    Inventory_Item_Row       item_base;//強化されるアイテム
    /// <summary>
    /// Shows the enchant already on the base item, filled by RefreshData from enchant_id.
    /// </summary>
    ItemUnit                item_icon_monster;

    System.Collections.Generic.List<Inventory_Item_Row>    list_item_material;
    Inventory_Item_Row       item_monster_material;

    /// <summary>
    /// 引数のアイテムが強化アイテムとしてセットされているかどうか
    /// </summary>
    public bool IsSettingBaseGuid( string _guid )
    {
        // string.Compare returns 0 when both strings are equal.
        if ( string.Compare( item_base.CurrentGuid, _guid ) == 0 )
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 強化素材としてセットされているアイテムのGUIDを返す
    /// </summary>
    public System.Collections.Generic.List<string> GetSettingMaterialGuids()
    {
        System.Collections.Generic.List<string> _list = new System.Collections.Generic.List<string>();
        // Empty slots are skipped, so the list holds 0 to 5 GUIDs.
        foreach ( Inventory_Item_Row item in list_item_material )
        {
            if ( !string.IsNullOrEmpty( item.CurrentGuid ) )
            {
                _list.Add( item.CurrentGuid );
            }
        }
        return _list;
    }
    public bool IsSettingMaterialGuid( string _guid )
    {
        foreach ( Inventory_Item_Row item in list_item_material )
        {
            if ( string.Compare( item.CurrentGuid, _guid ) == 0 )
            {
                return true;
            }
        }
        return false;
    }
    public bool IsSettingMonsterMaterialGuid( string _guid )
    {
        if ( string.Compare( item_monster_material.CurrentGuid, _guid ) == 0 )
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 実行
    /// </summary>
    public void ExecStrength()
    {
        // Back key and touch input stay blocked until the final callback, scheduled 2.5 + 0.25 * n
        // seconds later for n materials, restores them.
        InputManager.IsBackKeyAccept = false;
        CommonLib.Singleton<AudioManager>.Instance.PlaySe( AudioManager.SE.Status, -1 );
        // Resets the pulsing button to scale 1 so it does not freeze mid-pulse.
        tw_scale_strength_start_button.gameObject.transform.SetLocalScaleToOne();
        tw_scale_strength_start_button.enabled = false;

        // Fetched before any material is consumed; the later callbacks capture this same object.
        Item._Data select_data = ItemManager.GetItemData( item_base.CurrentGuid );
        ScreenManager.TouchBlock( true );
        int total = 0;
        // For each filled slot the material is removed, an effect flies from the slot toward
        // bez_target_pos, and the slot is cleared. total is incremented before use, so effect
        // delays run 0.75 s, 1.0 s, 1.25 s and so on.
        for ( int i = 0; i < list_item_material.Count; i++ )
        {
            if ( !string.IsNullOrEmpty( list_item_material[i].CurrentGuid ) )
            {
                Item._Data material = ItemManager.GetItemData( list_item_material[i].CurrentGuid );
                total++;
                ItemManager.Sub( list_item_material[i].CurrentGuid );
                GameObject obj = NGUITools.AddChild( strength_frame, Resources.Load( "Effect/Effect_Strength_Material" ) as GameObject );
                Effect_Strength_Material effect = obj.GetComponent<Effect_Strength_Material>();
                obj.transform.SetLocalPosition( list_item_material[i].transform.localPosition );

                effect.Set( material.ItemData.element, item_base, 0.5f + ( total * 0.25f ), list_item_material[i].transform.localPosition, Vector3.zero, bez_target_pos, Effect_Strength_Material.Type.Equip );
                list_item_material[i].SetData( string.Empty );
            }
        }
        // Plays once the last material effect's delay has passed; with 3 materials that is 1.25 s.
        TaskManager.WaitAfterExec( 0.5f + ( total * 0.25f ), () =>
        {
            CommonLib.Singleton<AudioManager>.Instance.PlaySe( AudioManager.SE.Compo_Last, -1 );
        } );

        // With 3 materials this runs at 2.25 s, and the 0.5 s tween ends at 2.75 s, before the
        // final callback at 3.25 s. add_exp is read when the callback runs.
        TaskManager.WaitAfterExec( 1.5f + ( total * 0.25f ), () =>
        {
            // Multiplied by 10 like the RefreshData labels, so the differences shown there are in
            // displayed units.
            current_param_atk = select_data.GetLevelCalcValue( Item.CalcState.ATK ) * 10;
            current_param_def = select_data.GetLevelCalcValue( Item.CalcState.DEF ) * 10;
            current_param_mat = select_data.GetLevelCalcValue( Item.CalcState.MAT ) * 10;
            current_param_mdf = select_data.GetLevelCalcValue( Item.CalcState.MDF ) * 10;
            current_param_spd = select_data.GetLevelCalcValue( Item.CalcState.SPD ) * 10;
            is_level_up = false;
            Debug.Log( "add:" + add_exp );
            current_exp = select_data.exp;
            // 現在の経験値から+addの値まで経験値量を更新
            iTween.ValueTo( gameObject, iTween.Hash( "from", current_exp, "to", current_exp + add_exp, "time", 0.5f, "onupdate", "_UpdateExpValue", "easetype", iTween.EaseType.easeOutQuad ) );
        } );

        // 終了処理
        TaskManager.WaitAfterExec( 2.5f + ( total * 0.25f ), () =>
        {
            // Gold is deducted only here, after the animation, using request_jw from
            // SetMaterialItem.
            InputManager.IsBackKeyAccept = true;
            add_exp = 0;
            is_level_up = false;
            SaveDataManager.Gold -= request_jw;
            request_jw = 0;
            // Runs with is_level_up already false, so the up labels keep their last text and are
            // then faded out below.
            RefreshData();

            foreach ( Inventory_Item_Row _x in list_item_material )
            {
                _x.SetData( string.Empty );
            }
            label_add_exp.text = "-";
            label_request_jw.text = "-";
            ItemManager.ResetSelect();
            Window_Item.RefreshInventory(Window_Item.CurrentType);
            AchievementManager.AddAchievementData( AchievementManager.Type.Strength, 1 );
            ScreenManager.TouchBlock( false );

            CommonLib.Singleton<Window_Item>.Instance.ResetFocus();
            for ( int i=0; i<array_label_up.Length; i++ )
            {
                // Fades each up label to alpha 0 over 0.25 s; _UpdateExpValue sets alpha back to 1
                // on the next level-up.
                TweenAlpha alpha = TweenAlpha.Begin( array_label_up[i].gameObject, 0.25f, 0.0f );
                alpha.ignoreTimeScale = false;
            }

            //Windowを開いて実行処理を行う場合は別途実行する
            PlayerManager.CalcEquipStatus( false );
        } );
    }

    /// <summary>
    /// iTween onupdate callback receiving the interpolated exp. It acts only when the integer part
    /// passes current_exp, and it moves that delta from add_exp into the item, so current_exp +
    /// add_exp stays fixed. Example: tween 100 to 160 with add_exp 60; value 130.4 applies 30,
    /// leaving add_exp 30 and current_exp 130; the final value 160 applies the other 30.
    /// </summary>
    void _UpdateExpValue( float _value )
    {
        if ( current_exp < (int)_value )
        {
            Item._Data data = ItemManager.GetItemData( item_base.CurrentGuid );
            long lvup_num = data.AddExp( (int)_value - current_exp );
            add_exp -= ( (int)_value - current_exp );
            // AddExp returns the number of levels gained; only the first gain in the animation
            // reveals the up labels.
            if ( lvup_num > 0 && !is_level_up )
            {
                for ( int i = 0; i < array_label_up.Length; i++ )
                {
                    array_label_up[i].alpha = 1.0f;
                    array_label_up[i].enabled = true;
                }
                is_level_up = true;
            }
            current_exp = (int)( _value );
            RefreshData();
        }
    }

    /// <summary>
    /// Like ExecStrength, it blocks back key and touch input until the callback 2.5 s later.
    /// </summary>
    public void ExecMonsterEnchant()
    {
        InputManager.IsBackKeyAccept = false;

        CommonLib.Singleton<AudioManager>.Instance.PlaySe( AudioManager.SE.Status, -1 );
        tw_scale_enchant_start_button.gameObject.transform.SetLocalScaleToOne();
        tw_scale_enchant_start_button.enabled = false;

        Item._Data select_data = ItemManager.GetItemData( item_base.CurrentGuid );
        // The enchant is written onto the base item at once and replaces any existing one;
        // IsStartMonsterEnchant asks for confirmation in that case.
        select_data.enchant_id = item_monster_material.CurrentItemData.id;
        // Kept before the slot is cleared below, so the final callback can still remove the sphere
        // from the inventory.
        string _guid = item_monster_material.CurrentGuid;
        ScreenManager.TouchBlock( true );

        GameObject obj = NGUITools.AddChild( enchant_frame, Resources.Load( "Effect/Effect_Strength_Material" ) as GameObject );
        Effect_Strength_Material effect = obj.GetComponent<Effect_Strength_Material>();
        obj.transform.SetLocalPosition( item_monster_material.transform.localPosition );
        // A single effect with a fixed 0.75 s delay, flying to bez_target_pos_m.
        effect.Set( item_monster_material.CurrentItemData.element, item_base, 0.75f, item_monster_material.transform.localPosition, Vector3.zero, bez_target_pos_m, Effect_Strength_Material.Type.MonsterSphere );
        item_monster_material.SetData( string.Empty );

        // 終了処理
        TaskManager.WaitAfterExec( 2.5f, () =>
        {
            InputManager.IsBackKeyAccept = true;

            CommonLib.Singleton<AudioManager>.Instance.PlaySe( AudioManager.SE.Spup, -1 );
            ScreenManager.TouchBlock( false );
            // The 5000 gold and the sphere are taken only when the animation ends.
            SaveDataManager.Gold -= MONSTER_ENCHANT_JW;
            ItemManager.Sub( _guid );
            RefreshData();
            label_request_jw_monster.text = "-";
            ItemManager.ResetSelect();
            Window_Item.RefreshInventory(Window_Item.CurrentType);
            //Windowを開いて実行処理を行う場合は別途実行する
            PlayerManager.CalcEquipStatus( false );
        } );
    }
    /// <summary>
    /// データのリセット
    /// </summary>
    public void ResetData()
    {
        // Clears the base, sphere, enchant icon and all material slots and zeroes add_exp and
        // request_jw. It then puts placeholder text in every label, hides the up labels, stops
        // both button pulses and hides the after-level panel.
        item_base.SetData( string.Empty );
        ItemManager.ResetSelect();
        item_icon_monster.SetData( string.Empty );
        item_monster_material.SetData( string.Empty );
        CommonLib.Singleton<Window_Item>.Instance.ResetFocus();
        add_exp = 0;
        request_jw = 0;
        foreach ( Inventory_Item_Row _x in list_item_material )
        {
            _x.SetData( string.Empty );
        }

        label_atk.text               = "-";
        label_def.text               = "-";
        label_mat.text               = "-";
        label_mdf.text               = "-";
        label_spd.text               = "-";
        label_cost.text              = "-";
        label_level.text              = "Lv -/-";
        slider_exp_current.value     = 0.0f;
        slider_exp_add.value        = 0.0f;
        label_next_exp.text          = "-";
        label_add_exp.text           = "-";
        label_request_jw.text        = "-";
        label_request_jw_monster.text = "-";
        label_monster_enchant_name.text = "-";

        for ( int i = 0; i < array_label_up.Length; i++ )
        {
            array_label_up[i].enabled = false;
        }

        tw_scale_strength_start_button.enabled = false;
        tw_scale_enchant_start_button.enabled = false;
        root_after.SetActive( false );
    }

    public void RefreshData()
    {
        // Without a base item it returns at once and leaves every label as it was.
        if ( string.IsNullOrEmpty( item_base.CurrentGuid ) )
        {
            return;
        }
        item_base.SetData( item_base.CurrentGuid );
        Item._Data select_data = ItemManager.GetItemData( item_base.CurrentGuid );

        label_atk.text               = ( select_data.GetLevelCalcValue( Item.CalcState.ATK ) * 10 ).ToString();
        label_def.text               = ( select_data.GetLevelCalcValue( Item.CalcState.DEF ) * 10 ).ToString();
        label_mat.text               = ( select_data.GetLevelCalcValue( Item.CalcState.MAT ) * 10 ).ToString();
        label_mdf.text               = ( select_data.GetLevelCalcValue( Item.CalcState.MDF ) * 10 ).ToString();
        label_spd.text               = ( select_data.GetLevelCalcValue( Item.CalcState.SPD ) * 10 ).ToString();
        label_cost.text              = ( select_data.ItemData.cost ).ToString();

        for ( int i = 0; i < array_label_up.Length; i++ )
        {
            // Each index is cast to Item.CalcState and a "+N" gain is shown only when the stat
            // rose. Example: ATK snapshot 120, live 150 gives "+30"; a zero or negative difference
            // leaves the label empty.
            if ( is_level_up )
            {
                array_label_up[i].text = string.Empty;
                switch ( (Item.CalcState)i )
                {
                    case Item.CalcState.ATK:
                        if ( select_data.GetLevelCalcValue( Item.CalcState.ATK ) * 10 - current_param_atk > 0 )
                        {
                            array_label_up[i].text = "+" + ( select_data.GetLevelCalcValue( Item.CalcState.ATK ) * 10 - current_param_atk ).ToString();
                        }
                        break;
                    case Item.CalcState.DEF:
                        if ( select_data.GetLevelCalcValue( Item.CalcState.DEF ) * 10 - current_param_def > 0 )
                        {
                            array_label_up[i].text = "+" + ( select_data.GetLevelCalcValue( Item.CalcState.DEF ) * 10 - current_param_def ).ToString();
                        }
                        break;
                    case Item.CalcState.MAT:
                        if ( select_data.GetLevelCalcValue( Item.CalcState.MAT ) * 10 - current_param_mat > 0 )
                        {
                            array_label_up[i].text = "+" + ( select_data.GetLevelCalcValue( Item.CalcState.MAT ) * 10 - current_param_mat ).ToString();
                        }
                        break;
                    case Item.CalcState.MDF:
                        if ( select_data.GetLevelCalcValue( Item.CalcState.MDF ) * 10 - current_param_mdf > 0 )
                        {
                            array_label_up[i].text = "+" + ( select_data.GetLevelCalcValue( Item.CalcState.MDF ) * 10 - current_param_mdf ).ToString();
                        }
                        break;
                    case Item.CalcState.SPD:
                        if ( select_data.GetLevelCalcValue( Item.CalcState.SPD ) * 10 - current_param_spd > 0 )
                        {
                            array_label_up[i].text = "+" + ( select_data.GetLevelCalcValue( Item.CalcState.SPD ) * 10 - current_param_spd ).ToString();
                        }
                        break;
                }
            }
        }

        // Each number is right-aligned to width 3, so level 12 of cap 50 reads "LV  12/ 50".
        label_level.text            = System.String.Format( "LV {0, 3}/{1, 3}", select_data.level, select_data.GetLevelCap() );
        slider_exp_current.value    = select_data.CalcCurrentExpRate();
        // The add slider and the after-level label preview where add_exp would take the item; the
        // after panel shows only while add_exp > 0.
        slider_exp_add.value        = select_data.CalcAddExpRate( add_exp );
        root_after.SetActive( add_exp > 0 );

        label_level_after.text = System.String.Format( "LV {0, 3}/{1, 3}", select_data.GetAddExpPrev( add_exp ), select_data.GetLevelCap() );
        label_next_exp.text         = select_data.GetNextRemainingExp().ToString();

        // 強化アイテムとモンスター強化の表示を同時には出せないため、
        // 強化用表示をデフォルトで表示するように設定
        int materialCnt = 0;
        for ( int i = 0; i < list_item_material.Count; i++ )
        {
            if ( !string.IsNullOrEmpty( list_item_material[i].CurrentGuid ) )
            {
                materialCnt++;
            }
        }
        // Both pulses are stopped first, and at most one is re-enabled below.
        tw_scale_strength_start_button.gameObject.transform.SetLocalScaleToOne();
        tw_scale_strength_start_button.enabled         = false;
        tw_scale_enchant_start_button.gameObject.transform.SetLocalScaleToOne();
        tw_scale_enchant_start_button.enabled          = false;

        // Strictly greater: gold equal to request_jw takes the red branch here, although
        // IsStartStrength accepts it.
        if ( SaveDataManager.Gold > request_jw )
        {
            label_request_jw.text = ( request_jw ).ToString();
            // The strength button pulses when any material is set; the enchant button pulses only
            // when no material is set and a sphere is, and both need a base item.
            if ( materialCnt > 0 )
            {
                tw_scale_strength_start_button.enabled = !string.IsNullOrEmpty(item_base.CurrentGuid);
            }
            else if ( !string.IsNullOrEmpty( item_monster_material.CurrentGuid ) )
            {
                tw_scale_enchant_start_button.enabled = !string.IsNullOrEmpty(item_base.CurrentGuid);
            }
        }
        else
        {
            // Wraps the cost in an NGUI colour tag, closed by [-], to mark that gold is short.
            label_request_jw.text = "[FF4732FF]" + ( request_jw ).ToString() + "[-]";
        }

        // The monster cost label changes only while a sphere is set.
        if ( !string.IsNullOrEmpty( item_monster_material.CurrentGuid ) )
        {
            if ( SaveDataManager.Gold > MONSTER_ENCHANT_JW )
            {
                label_request_jw_monster.text = ( MONSTER_ENCHANT_JW ).ToString();
            }
            else
            {
                label_request_jw_monster.text = "[FF4732FF]" + ( MONSTER_ENCHANT_JW ).ToString() + "[-]";
            }
        }

        // エンチャントの表示
        if ( select_data.enchant_id != -1 )
        {
            // enchant_id -1 means no enchant; any other id is looked up to show its icon and name.
            ExcelData_Item.ItemData enchant_data = DatabaseManager.Item.GetItemDataAtId( select_data.enchant_id );
            item_icon_monster.SetData( enchant_data );
            label_monster_enchant_name.text = enchant_data.name;
        }
        else
        {
            item_icon_monster.SetData( string.Empty );
            label_monster_enchant_name.text = "-";
        }
    }
    /// <summary>
    /// 強化するアイテムのセット
    /// </summary>
    public void SetStrengthItem( string _guid )
    {
        // SetMaterialItem runs again because material exp depends on the base item's element.
        item_base.SetData( _guid );
        SetMaterialItem();
        RefreshData();
        CommonLib.Singleton<Scene_Home>.Instance.SetBackButton( true, CommonLib.Singleton<Layout_Item>.Instance.Open );
    }

    /// <summary>
    /// 素材アイテムのセット
    /// </summary>
    public void SetMaterialItem()
    {
        // The first up to five focused GUIDs fill the slots and the remaining slots are cleared.
        // Each material's exp is computed against the base item's element, or NORMAL when no base
        // is set.
        var item_focus_list = CommonLib.Singleton<Window_Item>.Instance.GetFocusItemGuid();
        Debug.Log( "cnt:" + item_focus_list.Count );
        add_exp = 0;
        request_jw = 0;
        for ( int i = 0; i < STRENGTH_MATERIAL_NUM; i++ )
        {
            if ( i < item_focus_list.Count )
            {
                list_item_material[i].SetData( item_focus_list[i] );
                Item._Data data = ItemManager.GetItemData( list_item_material[i].CurrentGuid );
                add_exp += ( data.GetMaterialExp( ( !string.IsNullOrEmpty( item_base.CurrentGuid ) ) ? item_base.CurrentItemData.element : ExcelData_Item.Element.NORMAL ) );
            }
            else
            {
                list_item_material[i].SetData( string.Empty );
            }
        }
        label_add_exp.text = add_exp.ToString();
        ExcelData_Item.Rarity rarity = ItemManager.GetItemData( item_base.CurrentGuid ).ItemData.rarity;
        // Multiplies by the count of focused items. Example: level 10 and 3 materials give 10 *
        // 1.1 * 60 * 3 = 1980; RARE then multiplies by 1.2 to give 2376.
        request_jw = (int)( ItemManager.GetItemData(item_base.CurrentGuid).level * MATERIAL_LEVEL_MAG * MATERIAL_JW_UNIT * item_focus_list.Count );
        float mag = 1.0f;
        // Rarities without a case keep mag 1.0, and the cast truncates any fraction.
        switch ( rarity )
        {
            case ExcelData_Item.Rarity.NORMAL:
                mag = 1.0f;
                break;
            case ExcelData_Item.Rarity.RARE:
                mag = 1.2f;
                break;
            case ExcelData_Item.Rarity.HIGH_RARE:
                mag = 1.5f;
                break;
            case ExcelData_Item.Rarity.SUPER_RARE:
                mag = 2.0f;
                break;
        }
        request_jw = (int)( mag * request_jw );
        label_request_jw.text = request_jw.ToString();
        Debug.Log( "jw-:" + request_jw );
        RefreshData();

        CommonLib.Singleton<Scene_Home>.Instance.SetBackButton( true, CommonLib.Singleton<Layout_Item>.Instance.Open );
    }

    /// <summary>
    /// モンスターの強化素材のセット
    /// </summary>
    public void SetMaterialMonster( string _guid )
    {
        // RefreshData then decides which start button pulses.
        item_monster_material.SetData( _guid );
        RefreshData();
        CommonLib.Singleton<Scene_Home>.Instance.SetBackButton( true, CommonLib.Singleton<Layout_Item>.Instance.Open );
    }

    /// <summary>
    /// セットされた素材にハイレア以上があった場合にtrueを返す
    /// </summary>
    public bool IsMaterialHighRareUpper()
    {
        for ( int i = 0; i < list_item_material.Count; i++ )
        {
            if ( !string.IsNullOrEmpty( list_item_material[i].CurrentGuid ) )
            {
                // Relies on the Rarity enum placing HIGH_RARE and the rarer values at or above
                // HIGH_RARE.
                if ( ItemManager.GetItemData( list_item_material[i].CurrentGuid ).ItemData.rarity >= ExcelData_Item.Rarity.HIGH_RARE )
                {
                    return true;
                }
            }
        }
        return false;
    }

    public bool IsBaseItemMaxLevel()
    {
        // Returns false when no base item is set.
        if ( !string.IsNullOrEmpty( item_base.CurrentGuid ) )
        {
            return ItemManager.GetItemData( item_base.CurrentGuid ).IsMaxLevel;
        }
        return false;
    }

    /// <summary>
    /// 強化開始出来るかどうか
    /// </summary>
    public bool IsStartStrength()
    {
        // Checks run in order: base item, at least one material, then gold. Each failure opens a
        // close-only dialog and returns false; gold exactly equal to request_jw passes.
        if ( string.IsNullOrEmpty( item_base.CurrentGuid ) )
        {
            CommonLib.Singleton<DialogManager>.Instance.OpenCommonMessage( DialogCommonMessage.Type.Simple_Close, StringTable.STRENGTH_START_CATION, () => { }, null, null );
            return false;
        }
        int material_cnt = 0;
        for ( int i = 0; i < list_item_material.Count; i++ )
        {
            if ( !string.IsNullOrEmpty( list_item_material[i].CurrentGuid ) )
            {
                material_cnt++;
            }
        }
        if ( material_cnt <= 0 )
        {
            CommonLib.Singleton<DialogManager>.Instance.OpenCommonMessage( DialogCommonMessage.Type.Simple_Close, StringTable.STRENGTH_START_CATION, () => { }, null, null );
            return false;
        }
        if ( request_jw > SaveDataManager.Gold )
        {
            CommonLib.Singleton<DialogManager>.Instance.OpenCommonMessage( DialogCommonMessage.Type.Simple_Close, StringTable.SHORTAGE_JW, () => { }, null, null );
            return false;
        }
        return true;
    }
    /// <summary>
    /// モンスター強化開始出来るかどうか
    /// </summary>
    public void IsStartMonsterEnchant(System.Action _act)
    {
        // Reports nothing back to the caller; _act runs only after every check passes and every
        // confirmation dialog is accepted.
        if ( string.IsNullOrEmpty( item_base.CurrentGuid ) ||
            string.IsNullOrEmpty( item_monster_material.CurrentGuid ) )
        {
            CommonLib.Singleton<DialogManager>.Instance.OpenCommonMessage( DialogCommonMessage.Type.Simple_Close, StringTable.STRENGTH_START_CATION, () => { }, null, null );
            return;
        }

        Item._Data select_data = ItemManager.GetItemData( item_base.CurrentGuid );

        if ( MONSTER_ENCHANT_JW > SaveDataManager.Gold )
        {
            CommonLib.Singleton<DialogManager>.Instance.OpenCommonMessage( DialogCommonMessage.Type.Simple_Close, StringTable.SHORTAGE_JW, () => { }, null, null );
            return;
        }

        // Uses the sphere's first skill id, so its array_skill_id needs at least one entry.
        ExcelData_Skill.SkillData skill_data = DatabaseManager.Skill.GetDataAtId( ItemManager.GetItemData( item_monster_material.CurrentGuid ).ItemData.array_skill_id[0] );

        // スキルの装備範囲外なら確認してから実行
        System.Action _exec = () =>
        {
            // When the base item's category is outside the skill's equip range, a confirm dialog
            // fills in the range text and runs _act from one of its callbacks.
            if ( skill_data.IsSkillRangeOut( ItemManager.GetItemData( item_base.CurrentGuid ).ItemData.category ) )
            {
                CommonLib.Singleton<DialogManager>.Instance.OpenCommonMessage( DialogCommonMessage.Type.Confirm, StringTable.MONSTER_ENCHANT_SKILL_OUT.Replace( "<skillrange>", skill_data.EquipLimitString ), () => { }, () => { _act.Invoke(); }, () => { } );
                return;
            }
            _act.Invoke();
        };

        // An existing enchant needs confirming first, and the range check follows inside _exec.
        if ( select_data.enchant_id != -1 )
        {
            CommonLib.Singleton<DialogManager>.Instance.OpenCommonMessage( DialogCommonMessage.Type.Confirm, StringTable.MONSTER_ENCHANT_CATION, () => { }, () => { _exec.Invoke(); }, () => { } );
            return;
        }
        _exec.Invoke();
    }

    public void CancelSelect()
    {
        // 素材を全て取得して、全てのFocusを解除しておく
        var _list = new System.Collections.Generic.List<string>();
        // Collects the GUIDs of every filled material slot and the sphere so Window_Item can drop
        // their focus.
        for ( int i = 0; i < list_item_material.Count; i++ )
        {
            if ( !string.IsNullOrEmpty( list_item_material[i].CurrentGuid ) )
            {
                _list.Add( list_item_material[i].CurrentGuid );
            }
        }

        if ( !string.IsNullOrEmpty( item_monster_material.CurrentGuid ) )
        {
            _list.Add( item_monster_material.CurrentGuid );
        }

        // This holds for any count, so CancelFocusAtList is called even with an empty list.
        if ( _list.Count >= 0 )
        {
            CommonLib.Singleton<Window_Item>.Instance.CancelFocusAtList(_list);
        }
    }

    void Awake()
    {
        base.Awake();
        // Up labels start hidden and appear only on a level-up.
        for ( int i = 0; i < array_label_up.Length; i++ )
        {
            array_label_up[i].enabled = false;
        }

        GameObject         item_base_obj;

        // The slots built here are used by nearly every other method, so those methods assume
        // Awake has already run.
        item_base_obj = PrefabManager.CreateInstance( root_base_item, PrefabManager.LIST_INVENTORY_ROW );
        item_base_obj.transform.SetLocalPosition( pos_base_item_unit );
        item_base_obj.transform.SetLocalScale( size_base_item_unit );
        item_base = item_base_obj.GetComponent<Inventory_Item_Row>();
        item_base.DoInit();
        item_base.SetData( string.Empty );
        // Each row is tagged with its role: base, material or monster material.
        item_base.is_strength = true;// 素材ではないアイテムと、モンスターのスフィア以外をタップで選択に変更対応

        // モンスタースフィアの表示先ユニットは生成時に並び順が狂わないように空のオブジェクトにしておく
        GameObject monstersphere_base_obj = PrefabManager.CreateInstance( root_icon_monster, PrefabManager.LIST_ITEM_UNIT );
        monstersphere_base_obj.transform.SetLocalPosition( Vector3.zero );
        item_icon_monster = monstersphere_base_obj.GetComponent<ItemUnit>();
        item_icon_monster.SetData(string.Empty);

        list_item_material = new System.Collections.Generic.List<Inventory_Item_Row>();

        for ( int i = 0; i < STRENGTH_MATERIAL_NUM; i++ )
        {
            GameObject         item_obj;
            item_obj = PrefabManager.CreateInstance( strength_frame, PrefabManager.LIST_INVENTORY_ROW );
            // Slot i is placed at x = -375 + 187 * i and shares the same y and z.
            item_obj.transform.SetLocalPosition( pos_strength_item_unit.x + ( STRENGTH_OFFSET_X * i ), pos_strength_item_unit.y, pos_strength_item_unit.z );
            Inventory_Item_Row script = item_obj.GetComponent<Inventory_Item_Row>();
            script.DoInit();
            script.SetData( string.Empty );
            script.is_material = true;// 強化素材アイテム
            list_item_material.Add( script );
        }

        GameObject         enchant_obj;
        enchant_obj = PrefabManager.CreateInstance( enchant_frame, PrefabManager.LIST_INVENTORY_ROW );
        // Only the y of pos_monster_enchant_unit is used; x and z are fixed at 0.
        enchant_obj.transform.SetLocalPosition( new Vector3( 0.0f, pos_monster_enchant_unit.y, 0.0f ) );
        item_monster_material = enchant_obj.GetComponent<Inventory_Item_Row>();
        item_monster_material.DoInit();
        item_monster_material.SetData( string.Empty );
        item_monster_material.is_monster_material = true;// モンスター強化素材アイテム
    }
}
