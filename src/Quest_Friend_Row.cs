/*
 * Shows one player's row in a list: the level, name, nickname, team emblem, weapons with their
 * levels, and an FP bonus label. Data comes either as separate arguments or as a UserData record.
 * Both overloads copy the values into private fields and then call _SetData, which draws the row.
 * The parameterless SetData instead hides the player objects and shows label_single. OnClickSelf
 * passes the row and the stored record to act_click.
 */
using System;
using UnityEngine;

public class Quest_Friend_Row : MonoBehaviour
{
    public UISprite         sp_emblem;
    public UILabel          label_level;
    public UILabel          label_name;
    public UILabel          label_nickname;
    /// <summary>
    /// All of these are toggled together: the parameterless SetData hides them and both data
    /// overloads show them.
    /// </summary>
    public GameObject[]     array_friend_obj;
    /// <summary>
    /// Shown only by the parameterless SetData; _SetData always disables it.
    /// </summary>
    public UILabel          label_single;
    public ItemUnit[]       array_weapon_item;
    /// <summary>
    /// Parallel to array_weapon_item by index, because _SetData fills both with the same counter,
    /// so it needs at least as many entries.
    /// </summary>
    public UILabel[]        array_label_lv;

    public GameObject       root_friend;
    /// <summary>
    /// Optional; when null, _SetData leaves root_friend, root_fp and label_fp untouched.
    /// </summary>
    public GameObject       root_fp;
    public UILabel          label_fp;

    /// <summary>
    /// Invoked by OnClickSelf with this row and user_data.
    /// </summary>
    public Action<Quest_Friend_Row, NiftyNetwork.ReturnData.UserData> act_click;

    private int                     team_idx;
    private int                     level;
    private string                  user_name       = string.Empty;
    private string                  nick_name       = string.Empty;
    private string[]                array_weapon_data;
    private string                  status_data;
    private bool                    is_friend;
    private string                  user_id         = string.Empty;
    /// <summary>
    /// Set only by the UserData overload; the argument overload keeps the earlier value, so
    /// OnClickSelf may pass null or an older record.
    /// </summary>
    private NiftyNetwork.ReturnData.UserData    user_data;

    /*===========================================================================*/

    public int TeamIdx { get { return this.team_idx; } }
    public int Level { get { return this.level; } }
    public string UserName { get { return this.user_name; } }
    public string Nickname { get { return this.nick_name; } }  
    public string[] ArrayWeaponData { get { return this.array_weapon_data; } }  
    public string StatusData { get { return this.status_data; } }  
    public bool IsFriend { get { return this.is_friend; } }  
    public string UserId { get { return this.user_id; } }  
    
    /*===========================================================================*/

    public void SetData()
    {
        // This empty state does not clear labels or cached fields; it only hides the objects.
        for (int i = 0; i < this.array_friend_obj.Length; i++)
            this.array_friend_obj[i].SetActive(false);

        this.label_single.enabled       = true;
    }

    /// <summary>
    /// _array_weapon_data must not be null, since _SetData reads its Length; StatusData is left
    /// unchanged here.
    /// </summary>
    public void SetData( int _team_idx, int _level, string _user_name, string _nick_name, string[] _array_weapon_data, bool _is_friend, string _user_id )
    {
        for( int i=0; i<this.array_friend_obj.Length; ++i )
            this.array_friend_obj[i].SetActive(true);

        // 데이터 셋팅
        this.level          = _level;
        this.team_idx       = _team_idx;
        this.user_name      = _user_name;
        this.nick_name      = _nick_name;
        this.array_weapon_data  = _array_weapon_data;
        this.is_friend          = _is_friend;
        this.user_id            = _user_id;

        _SetData();
    }

    public void SetData( NiftyNetwork.ReturnData.UserData _data )
    {
        for (int i = 0; i < this.array_friend_obj.Length; i++)
            this.array_friend_obj[i].SetActive(true);

        // 데이터 셋팅
        this.user_data          = _data;
        this.level              = _data.level;
        this.user_name          = _data.userName;
        // The record holds a nickname id, and the displayed text is that entry's name from the
        // DatabaseManager table.
        this.nick_name          = DatabaseManager.NickName.GetDataAtId(_data.nickname).name;
        this.team_idx           = _data.team;
        this.status_data        = _data.status;
        // Colon-separated list, so "a::b" yields three entries; _SetData skips the empty middle
        // one.
        this.array_weapon_data  = _data.weapon.Split(':');
        this.is_friend          = _data.isFriend;
        this.user_id            = _data.userId;

        _SetData();
    }

    private void _SetData()
    {
        this.label_level.text   = StringTable.PARAM_LEVEL + this.level;
        this.label_name.text    = this.user_name;
        this.label_nickname.text= this.nick_name;
        // A team_idx outside 0 to 5 matches no case and keeps whatever sprite was set before.
        switch( this.team_idx )
        {
        case 0: this.sp_emblem.spriteName  = "corps_symbol_01";    break;   
        case 1: this.sp_emblem.spriteName  = "corps_symbol_02";    break;   
        case 2: this.sp_emblem.spriteName  = "corps_symbol_03";    break;   
        case 3: this.sp_emblem.spriteName  = "corps_symbol_04";    break;   
        case 4: this.sp_emblem.spriteName  = "corps_symbol_05";    break;   
        case 5: this.sp_emblem.spriteName  = "corps_symbol_06";    break;   
        }

        // Clears every slot first, so a reused row with fewer weapons shows no leftovers.
        for( int i=0; i<this.array_weapon_item.Length; ++i )
        {
            this.array_weapon_item[i].SetData(string.Empty);
            this.array_weapon_item[i].SetWeaponBlank();
            this.array_label_lv[i].text = string.Empty;
        }

        // Counts filled slots separately from i, so empty entries leave no gaps: entries "A", "",
        // "B" fill slots 0 and 1.
        int index = 0;
        for( int i=0; i<this.array_weapon_data.Length; ++i )
        {
            if( string.IsNullOrEmpty(this.array_weapon_data[i]) == true )
                continue;

            // Each entry splits on '/', and its fields are picked by NetworkDataDefine indices;
            // int.Parse throws if a field is not numeric.
            string[] info = this.array_weapon_data[i].Split('/');
            Item._Data item_data  = new Item._Data();
            item_data.item_id     = int.Parse(info[NetworkDataDefine.WEAPON_DATA_ID]);
            item_data.level       = int.Parse(info[NetworkDataDefine.WEAPON_DATA_LEVEL]);
            item_data.enchant_id  = int.Parse(info[NetworkDataDefine.WEAPON_DATA_ENCHANT_ID]);
            
            this.array_label_lv[index].text = "LV" + item_data.level;
            this.array_weapon_item[index].SetData(item_data);
            index++;
        }

        this.label_single.enabled = false;

        if( this.root_fp != null )
        {
            this.root_friend.SetActive(this.is_friend );
            this.root_fp.SetActive(true);
            // Friends show FP+30 and everyone else FP+10.
            this.label_fp.text  = "FP+" + (this.is_friend == true ? 30 : 10);
        }
    }

    /// <summary>
    /// Each weapon button opens the weapon shown in its own display slot; a blank slot opens nothing.
    /// </summary>
    public void OnClickWeapon1()
    {
        // The fixed indices need at least three weapon slots.
        this.array_weapon_item[0].OnClickUnit();
    }

    public void OnClickWeapon2()
    {
        this.array_weapon_item[1].OnClickUnit();
    }

    public void OnClickWeapon3()
    {
        this.array_weapon_item[2].OnClickUnit();
    }

    public void SetNoneRarity()
    {
        // Applies to blank slots too.
        for( int i=0; i<this.array_weapon_item.Length; ++i )
            this.array_weapon_item[i].SetRarity(false);
    }

    public void OnClickSelf()
    {
        // If no handler is assigned, a click does nothing.
        if (this.act_click != null)
            this.act_click(this, this.user_data);
    }
}
