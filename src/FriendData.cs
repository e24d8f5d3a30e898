/// <summary>
/// Builds a friend's battle profile from a Quest_Friend_Row. SetData copies the row's fields,
/// parses the slash-separated status string into base stats, and takes the main weapon from the
/// first weapon entry. It then adds that weapon's level bonuses and applies CalcTogetherScale with
/// the friend flag. SetCurrentWeapon swaps the weapon by index and rebuilds the equipped stats from
/// the saved base stats, so SetData must run first. GetFriendItemData only parses an entry.
/// </summary>
[System.Serializable]
public class FriendData {

	private int level;
	private int team_idx;
	private string player_name;
	private string nickname;
	private string[] array_weapon_data;
	private bool is_friend;
	private string user_id;

	/// <summary>
	/// Stats parsed from the row, without any weapon; each weapon change rebuilds status_equip from
	/// these.
	/// </summary>
	private Status_Player status_base;
	/// <summary>
	/// Base stats plus the current weapon's level bonuses, after CalcTogetherScale; this is what
	/// Status returns.
	/// </summary>
	private Status_Player status_equip;

	private Item._Data item_main_weapon;

	public FriendData() {
	
	}

	public int TeamIdx{ get{ return team_idx; } }
	public int Level{ get{ return level; } }
	public string Name{ get{ return player_name; } }
	public string Nickname{ get{ return nickname; }}
	public Status_Player Status{ get{ return(status_equip); } }
	public string[] ArrayWeaponData{ get{ return array_weapon_data; } }
	public Item._Data MainWeapon{ get{ return item_main_weapon; } }
	public bool IsFriend{ get{ return is_friend; } }
	public string UserId{ get{ return user_id; } }

	public void SetData( Quest_Friend_Row _row ) {
		level = _row.Level;
		team_idx = _row.TeamIdx;
		player_name = _row.UserName;
		nickname = _row.Nickname;
		array_weapon_data = _row.ArrayWeaponData;
		is_friend = _row.IsFriend;
		user_id = _row.UserId;

		// Character Data
		string[] array_status = _row.StatusData.Split(new char[]{'/'} );
		
		// Each stat sits at a fixed index given by NetworkDataDefine. A short string throws
		// IndexOutOfRangeException, and a non-numeric field makes int.Parse throw FormatException.
		status_base = new Status_Player();
		status_base.atk = int.Parse( array_status[ NetworkDataDefine.STATUS_DATA_ATK ] );
		status_base.def = int.Parse( array_status[ NetworkDataDefine.STATUS_DATA_DEF ] );
		status_base.mat = int.Parse( array_status[ NetworkDataDefine.STATUS_DATA_MAT ] );
		status_base.mdf = int.Parse( array_status[ NetworkDataDefine.STATUS_DATA_MDF ] );
		status_base.spd = int.Parse( array_status[ NetworkDataDefine.STATUS_DATA_SPD ] );

		status_equip = new Status_Player( status_base );

		// Weapon Data
		string[] array_weapon = _row.ArrayWeaponData[0].Split(new char[]{'/'} );

		item_main_weapon = new Item._Data();
		// Because && short-circuits, the id is parsed only after the empty check passes. An empty
		// id, or one the item database does not know, falls back to id 1, level 1, enchant -1, and
		// that fallback's bonuses are applied instead.
		if( !string.IsNullOrEmpty( array_weapon[ NetworkDataDefine.WEAPON_DATA_ID ] )
			&& DatabaseManager.Item.IsExistsAtId( int.Parse( array_weapon[ NetworkDataDefine.WEAPON_DATA_ID ] ) )) {

			item_main_weapon.item_id = int.Parse( array_weapon[ NetworkDataDefine.WEAPON_DATA_ID ] );
			item_main_weapon.level = int.Parse( array_weapon[ NetworkDataDefine.WEAPON_DATA_LEVEL ] );
			item_main_weapon.enchant_id	= int.Parse( array_weapon[ NetworkDataDefine.WEAPON_DATA_ENCHANT_ID ] );
		} else {
			item_main_weapon.item_id = 1;
			item_main_weapon.level = 1;
			item_main_weapon.enchant_id = -1;
		}

		status_equip.atk += item_main_weapon.GetLevelCalcValue( Item.CalcState.ATK );
		status_equip.def += item_main_weapon.GetLevelCalcValue( Item.CalcState.DEF );
		status_equip.mat += item_main_weapon.GetLevelCalcValue( Item.CalcState.MAT );
		status_equip.mdf += item_main_weapon.GetLevelCalcValue( Item.CalcState.MDF );
		status_equip.spd += item_main_weapon.GetLevelCalcValue( Item.CalcState.SPD );

		status_equip.CalcTogetherScale( is_friend );
	}

	public void SetCurrentWeapon( int _current_idx ) {
		// Any index from the last entry onward skips parsing and gives item id 0, level 1, enchant
		// -1. With four entries, indices 0 to 2 are parsed and 3 or above take this branch. The
		// parse branch does no database check, unlike SetData.
		if( _current_idx >= array_weapon_data.Length - 1 ) {
			item_main_weapon = new Item._Data();
			item_main_weapon.item_id = 0;
			item_main_weapon.level = 1;
			item_main_weapon.enchant_id = -1;
		} else {
			string[] array_weapon = array_weapon_data[ _current_idx ].Split( new char[]{'/'} );
			
			item_main_weapon = new Item._Data();
			item_main_weapon.item_id = int.Parse( array_weapon[ NetworkDataDefine.WEAPON_DATA_ID ] );
			item_main_weapon.level = int.Parse( array_weapon[ NetworkDataDefine.WEAPON_DATA_LEVEL ] ); 
			item_main_weapon.enchant_id	= int.Parse( array_weapon[ NetworkDataDefine.WEAPON_DATA_ENCHANT_ID ] );
		}

		// Starts again from status_base so the previous weapon's bonuses are not carried over,
		// then repeats SetData's bonus and scaling steps.
		status_equip = new Status_Player( status_base );
		
		status_equip.atk += item_main_weapon.GetLevelCalcValue( Item.CalcState.ATK );
		status_equip.def += item_main_weapon.GetLevelCalcValue( Item.CalcState.DEF );
		status_equip.mat += item_main_weapon.GetLevelCalcValue( Item.CalcState.MAT );
		status_equip.mdf += item_main_weapon.GetLevelCalcValue( Item.CalcState.MDF );
		status_equip.spd += item_main_weapon.GetLevelCalcValue( Item.CalcState.SPD );

		status_equip.CalcTogetherScale( is_friend );
	}

	public Item._Data GetFriendItemData( int _current_idx ) {
		// Has no bounds or database check. It returns a new Item._Data and leaves item_main_weapon
		// and the stats as they were.
		string[] array_weapon = array_weapon_data[ _current_idx ].Split( new char[]{'/'} );

		var _item = new Item._Data();
		_item.item_id = int.Parse( array_weapon[ NetworkDataDefine.WEAPON_DATA_ID ] );
		_item.level = int.Parse( array_weapon[ NetworkDataDefine.WEAPON_DATA_LEVEL ] ); 
		_item.enchant_id = int.Parse( array_weapon[ NetworkDataDefine.WEAPON_DATA_ENCHANT_ID ] );

		return _item;
	}
}
