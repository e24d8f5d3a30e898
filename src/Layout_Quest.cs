/*
 * Runs the home scene's four-step quest picker: dungeon list, area list, friend list, then a
 * confirm panel. Open fills a scroll view with dungeon rows, taken from progress-limited normal
 * sheets or from event sheets filtered by the server clock. A dungeon row click lists that
 * dungeon's areas. An area click checks stamina, item slots and fixed-weapon rules, then asks the
 * server for party candidates, which CallBackData lists as friend rows. A friend click shows the
 * confirm panel, and OnClickQuestStart notifies the server before StartQuest spends stamina and
 * hands the selection to MainGameManager. Every step rewires the back button to re-run the step
 * before it, and later steps read excel_data and the selected ids set by earlier ones.
 */
using UnityEngine;
using System.Collections.Generic;

public class Layout_Quest : CommonLib.Singleton<Layout_Quest> {

	/// <summary>
	/// Picks which sheet set Open lists (DungeonArea or DungeonAreaEvent), plus the caption,
	/// background tint and which switch button is shown.
	/// </summary>
	public enum DungeonType{
		Normal,
		Event,
	}

	/// <summary>
	/// Current step of the picker; DoBack only distinguishes DungeonSelect from the other steps.
	/// </summary>
	public enum LayoutType{
		DungeonSelect,
		AreaSelect,
		FriendSelect,
		StartConfirm,
	}

	/// <summary>
	/// Rows sit at LIST_START_Y + index * LIST_OFFSET_Y, so each row is 206 units below the
	/// previous one; for example index 2 lands at 460 - 412 = 48.
	/// </summary>
	const float LIST_START_X = 0;
	const float LIST_START_Y = 460f;
	const float LIST_OFFSET_Y = -206f;
	/// <summary>
	/// Friend rows use their own start and a larger 240-unit spacing.
	/// </summary>
	const float LIST_START_FRIEND_Y = 430f;
	const float LIST_OFFSET_FRIEND_Y = -240f;
	/// <summary>
	/// Minimum size of the dummy sprite and collider that give the scroll view its content area;
	/// they only grow past this when the rows need more height.
	/// </summary>
	const float DUMMY_SIZE_WIDTH = 950f;
	const float DUMMY_SIZE_HEIGHT = 1120f;

	public GameObject prefab_dungeon_row;
	public GameObject prefab_area_row;
	public GameObject prefab_friend_row;

	public UIScrollView scroll_view;
	public GameObject Root_list;
	public UILabel label_caption;
	public UISprite sp_dummy;
	public BoxCollider col_dummy;
	
	public GameObject root_switch_normal;
	public GameObject root_switch_event;

	public Layout_QuestConfirm layout_confirm;

	/// <summary>
	/// Persists across Open calls; only OnClickDungeonTypeSwitch changes it.
	/// </summary>
	DungeonType type_dungeon = DungeonType.Normal;
	LayoutType type_layout = LayoutType.DungeonSelect;
	/// <summary>
	/// Indexes excel_data.cell_list; set by OnClickDungeon and read by OnClickArea, StartQuest and
	/// the back-button handlers.
	/// </summary>
	int select_dungeon_id;
	/// <summary>
	/// Index into the selected dungeon's area list, set by OnClickArea and reused by its own
	/// back-button re-entry and StartQuest.
	/// </summary>
	int select_area_id;
	List<NiftyNetwork.ReturnData.UserData> party_data;
	/// <summary>
	/// Assigned only in Open, so later steps always index the sheet set of the dungeon type last
	/// opened.
	/// </summary>
	ExcelData_DungeonArea excel_data;
	System.DateTime current_date_time;
	/// <summary>
	/// Weekday captured by Open's event branch; OnClickQuestStart compares it with the live clock
	/// to detect that the day changed while the list was open.
	/// </summary>
	int current_week;
	int current_hour;
	/// <summary>
	/// load_idx cycles 0, 1, 2, so without IsNoAds the native-ad load path runs on one start in
	/// three.
	/// </summary>
	const int LOAD_SWITCH_CNT = 3;
	
	/// <summary>
	/// Friend row chosen in OnClickFriend; OnClickQuestStart needs it set before it runs.
	/// </summary>
	Quest_Friend_Row row_select;

	/// <summary>
	/// 遷移切り替えのアニメーション用
	/// </summary>
	List<MotionTween> ListData;

	[SerializeField]private MotionTweenManager	motionTweenManager;

	Quest_Dungeon_Row select_dungeon_row;
	Quest_Area_Row select_area_row;
	Quest_Friend_Row select_friend_row;

	/// <summary>
	/// Flips between normal and event lists and rebuilds the whole first step.
	/// </summary>
	public void OnClickDungeonTypeSwitch()
	{
		switch(type_dungeon)
		{
			case DungeonType.Normal: type_dungeon = DungeonType.Event; break;
			case DungeonType.Event:  type_dungeon = DungeonType.Normal; break;
		}
		Open();
	}
	
	/// <summary>
	/// Resets to the dungeon step and rebuilds its rows, so it is also the back target from the
	/// area step and the recovery path after a weekday change.
	/// </summary>
	public void Open()
	{
		type_layout = LayoutType.DungeonSelect;
		switch(type_dungeon)
		{
			case DungeonType.Normal:
                CommonLib.Singleton<Scene_Home>.Instance.tex_common_back.color = Color.white;
				label_caption.text = StringTable.LAYOUT_QUEST_CAPTION_DUNGEON;
				label_caption.transform.SetLocalScaleX(1f);
				root_switch_normal.SetActive(false);
				root_switch_event.SetActive(true); 
				break;
				
			case DungeonType.Event: 
                CommonLib.Singleton<Scene_Home>.Instance.tex_common_back.color = ColorTable.CommonBack_EventDungeon;
				label_caption.text = StringTable.LAYOUT_QUEST_CAPTION_EVENT;
				label_caption.transform.SetLocalScaleX(0.7f);
				root_switch_normal.SetActive(true);
				root_switch_event.SetActive(false); 
				break;
		}

		// The "_dummy" child is kept because it is resized below to set the scroll extent; every
		// other row from the previous step is destroyed.
		foreach(Transform child in scroll_view.transform)
		{
			if(string.Compare(child.name, "_dummy") == 0)continue;
			Destroy(child.gameObject);
		}
		
		int row_cnt = 0;
		switch(type_dungeon)
		{
			case DungeonType.Normal:
				excel_data = DatabaseManager.DungeonArea;
				ListData = new List<MotionTween>();
				motionTweenManager.StartMotion();
				
				// Only the first 12 normal sheets are considered, and only those below the saved
				// dungeon index are shown. cnt is the last shown index clamped to 11, and counter
				// counts down from it, so the newest dungeon is on top. Example: index 3 gives cnt
				// 2, placing i=2 at 460, i=1 at 254 and i=0 at 48.
				int sheet_cnt = 12;
				int cnt = CommonLib.Singleton<SaveDataManager>.Instance.GetCurrentDungeonIdx() - 1;
				if (cnt >= sheet_cnt)
				{
					cnt = sheet_cnt - 1;
				}
				int counter = cnt;
				for(int i = 0; i < sheet_cnt; i++)
				{
					// Unlocked indices form a prefix starting at 0, so i stays equal to the
					// ListData index used just below.
					if (i < CommonLib.Singleton<SaveDataManager>.Instance.GetCurrentDungeonIdx())
					{
						GameObject row_obj = NGUITools.AddChild(scroll_view.gameObject,prefab_dungeon_row);
						Quest_Dungeon_Row row = row_obj.GetComponent<Quest_Dungeon_Row>();
						row_obj.transform.SetLocalPosition(LIST_START_X, LIST_START_Y + (counter * LIST_OFFSET_Y), 0);
						row.SetData(i, excel_data.cell_list[i], false);
						row.act_click = OnClickDungeon;
						row_cnt ++;
						counter--;
						ListData.Add(row_obj.GetComponent<MotionTween>());
						ListData[i].StartMotion((cnt-1-i) * MotionTween.LIST_INTERVAL_TIME);
					}
				}
				break;
			case DungeonType.Event: 
				excel_data = DatabaseManager.DungeonAreaEvent;
				ListData = new List<MotionTween>();
				int list_idx =0;
				
				// The server clock, not the device clock, decides weekday and time filtering.
				motionTweenManager.StartMotion();
				//取得日時を取得してすべてのダンジョンを確認
				current_date_time = CommonLib.Singleton<NiftyNetwork>.Instance.GetClock();
				current_week = (int)current_date_time.DayOfWeek;
				current_hour = current_date_time.Hour;
				
				// Each sheet gives at most one row. Its first item's type must be one of the four
				// listed kinds, and the while loop then scans for the first item that runs on any
				// weekday or on today's.
				for(int i = 0; i < excel_data.SheetCnt; i++)
				{
					//1つ目のダンジョンデータで期間を決め、のこりは呼び出さない（ダンジョン内で期間が違うパターンには対応してない）
					int item_idx = 0;
					bool hit_data = false;
					bool is_open = true;
					ExcelData_DungeonArea.DungeonAreaData data = excel_data.GetItemDataAtIdx( i, item_idx );
					if(data.type == ExcelData_DungeonArea.Type.TUTORIAL)continue;
					//曜日関係なく挑戦できるものと、現在の曜日に区域があうもののみリストにいれる
					if(data.type == ExcelData_DungeonArea.Type.WEEK_ORE ||
						data.type == ExcelData_DungeonArea.Type.WEEK_GOLD ||
						data.type == ExcelData_DungeonArea.Type.SEARCH ||
						data.type == ExcelData_DungeonArea.Type.ORE
					)
					{
					}else{
						continue;
					}
					// On a match, item_idx is pushed to the item count before breaking, so data is
					// left holding the matching item.
					while(item_idx < excel_data.GetItemCntInSheet(i))
					{
						//対象区域追加
						if(data.is_any_week || (int)data.week == current_week)
						{
							hit_data = true;
							item_idx = excel_data.GetItemCntInSheet(i);
							break;
						}
						item_idx++;
						data = excel_data.GetItemDataAtIdx( i, item_idx );
					}
					if(!hit_data)
					{
						continue;
					}
					
					//第一区域だけ、ボス判定
					if(data.type == ExcelData_DungeonArea.Type.BOSS)
					{
						// Boss rows need at least 6 on the saved dungeon index: index 5 gives
						// chapter 0 and chapter_clear -1 (hidden), while index 6 gives
						// chapter_clear 0 (shown).
						int chapter = CommonLib.Singleton<SaveDataManager>.Instance.GetCurrentDungeonIdx() / 6;
						int chapter_clear = chapter - 1;
						if(chapter_clear < 0)
						{
							is_open = false;
						}
					}
					if(!is_open)continue;
					
					
					//ゲリラダンジョンかの判定
					if(data.is_guerrilla)
					{
						// A guerrilla dungeon must be inside its start_time..limit_time date range
						// and inside one of its daily windows. Each window is built by adding
						// start_span_time[j] and end_span_time[j] to today's midnight; for
						// example, 12:00–13:00 shows the row at 12:30. If no window matches, the
						// row is skipped.
						item_idx = 0;
						Debug.Log("ゲリラダンジョンの時" + data.name);
						bool is_guerrila = true;
						
						//期間内かどうか　時間じゃない
						if(current_date_time < data.start_time || current_date_time > data.limit_time)continue;
						
						//開催された時間とくらべる
						System.DateTime base_time = new System.DateTime(current_date_time.Year,current_date_time.Month,current_date_time.Day,0,0,0);
						for(int j = 0; j < data.start_span_time.Length; j++)
						{
							System.DateTime st = base_time + data.start_span_time[j];
							System.DateTime et = base_time + data.end_span_time[j];
							
							if(current_date_time >= st && current_date_time <= et )
							{
								is_guerrila = false;
								break;
							}
						}
						if(is_guerrila)continue;

					}
					
					//日付制限かの判定
					bool is_date_quest = true;
					// Rows with entry_limit above 0 are shown only while IsDateQuest returns true
					// for the sheet name and today's short date string. StartQuest records the
					// same key through UpdateDateQuest. Rows with entry_limit 0 always pass.
					if(data.entry_limit > 0)
					{
						if(CommonLib.Singleton<SaveDataManager>.Instance.IsDateQuest(excel_data.GetList(i).list_name, current_date_time.ToShortDateString()))
						{
							is_date_quest = false;
						}
					}else{
						is_date_quest = false;
					}
					if(is_date_quest)continue;


					
					GameObject row_obj = NGUITools.AddChild(scroll_view.gameObject,prefab_dungeon_row);
					// Event rows stack top-down by row_cnt, unlike the bottom-up normal list.
					// list_idx is separate from i because skipped sheets add no tween.
					row_obj.transform.SetLocalPosition(LIST_START_X, LIST_START_Y + (row_cnt * LIST_OFFSET_Y), 0);
					
					Quest_Dungeon_Row row = row_obj.GetComponent<Quest_Dungeon_Row>();
					row.SetData(i, excel_data.cell_list[i], true);
					row.act_click = OnClickDungeon;
					row_cnt ++;
				
					ListData.Add(row_obj.GetComponent<MotionTween>());
					ListData[list_idx].StartMotion(list_idx * MotionTween.LIST_INTERVAL_TIME);
					list_idx++;
				}
				break;
		}
		//ダミーの調整
		float dummy_height = DUMMY_SIZE_HEIGHT > Mathf.Abs(LIST_OFFSET_Y) * row_cnt ? 
			DUMMY_SIZE_HEIGHT : 
			(DUMMY_SIZE_HEIGHT + ((Mathf.Abs(LIST_OFFSET_Y) * row_cnt) - DUMMY_SIZE_HEIGHT));

		sp_dummy.SetRect(0,0,DUMMY_SIZE_WIDTH,dummy_height);
		sp_dummy.transform.SetLocalPositionX(-50f);
		// Moving down by half the extra height keeps the top edge fixed; for 1442 the Y offset is
		// -161.
		sp_dummy.transform.SetLocalPositionY(-((dummy_height-DUMMY_SIZE_HEIGHT) / 2));
		
		col_dummy.size = new Vector3(DUMMY_SIZE_WIDTH,dummy_height,0);
		
		// Re-aligns the scroll view after its content and dummy bounds were replaced.
		scroll_view.ResetPosition();
		layout_confirm.gameObject.SetActive(false);
		Root_list.SetActive(true);
 		
		CommonLib.Singleton<Scene_Home>.Instance.SetBackButton(true,()=>{
			CommonLib.Singleton<Scene_Home>.Instance.OnClickHome();
		});
		
		// The navigator's callback sets the tutorial flag to 1, so it appears only until it is
		// completed once.
		if ( CommonLib.Singleton<SaveDataManager>.Instance.GetTutorialData((int)Tutorial.QUEST) <= 0 ) {
			CommonLib.Singleton<DialogManager>.Instance.OpenNavigator(()=>{
				CommonLib.Singleton<SaveDataManager>.Instance.SetTutorialData((int)Tutorial.QUEST,1);//クエスト説明完了
			 }, ExcelData_Navigator.SceneType.TutorialQuest);
		}
	}
	/// <summary>
	/// _row is null when the friend step's back button calls this; the confirm panel then keeps the
	/// dungeon data it already had.
	/// </summary>
	public void OnClickDungeon( int _id, Quest_Dungeon_Row _row )
	{
		type_layout = LayoutType.AreaSelect;
		if( _row != null ) layout_confirm.SetDungeonData( _row );
		
		motionTweenManager.StartMotion();
		select_dungeon_id = _id;
		label_caption.text = StringTable.LAYOUT_QUEST_CAPTION_AREA;
		label_caption.transform.SetLocalScaleX(1f);
		foreach(Transform child in scroll_view.transform)
		{
			if(string.Compare(child.name, "_dummy") == 0)continue;
			Destroy(child.gameObject);
		}

		ExcelData_DungeonArea.DungeonAreaList list_area = excel_data.cell_list[_id];
		int row_cnt = 0;
		
		int sheet_cnt = 0;
		// For boss dungeons the visible area index is capped at (dungeonIdx - 1) / 6 - 1. Example:
		// index 13 gives 12 / 6 - 1 = 1, so with area index 4 only areas 0 and 1 are listed.
		if(list_area.list_dungeon_area_data[0].type == ExcelData_DungeonArea.Type.BOSS)
		{
			sheet_cnt = CommonLib.Singleton<SaveDataManager>.Instance.GetCurrentAreaIdx(list_area.list_name);
			int chapter = (CommonLib.Singleton<SaveDataManager>.Instance.GetCurrentDungeonIdx() - 1)/ 6;//区切りがわるいので-１調整
			int chapter_clear = chapter - 1;
			if(chapter_clear < sheet_cnt)
			{
				sheet_cnt = chapter_clear;
			}
		}else{
			sheet_cnt = CommonLib.Singleton<SaveDataManager>.Instance.GetCurrentAreaIdx(list_area.list_name);
		}
		
 		// The loop runs to sheet_cnt inclusive, so one area past the saved area index is listed,
 		// until the list ends. cnt is clamped to the last valid index so the topmost row starts at
 		// LIST_START_Y.
 		int cnt = sheet_cnt;
		if(cnt >= list_area.list_dungeon_area_data.Count)
		{
			cnt--;
		}
		ListData = new List<MotionTween>();
		
		for(int i = 0; i <= sheet_cnt; i++)
		{
			if(i >= list_area.list_dungeon_area_data.Count)break;
			GameObject row_obj = NGUITools.AddChild(scroll_view.gameObject,prefab_area_row);
			Quest_Area_Row row = row_obj.GetComponent<Quest_Area_Row>();
			row_obj.transform.SetLocalPosition(LIST_START_X, LIST_START_Y + (cnt * LIST_OFFSET_Y), 0);
			// The third argument is true for areas below the saved current area index; the fourth
			// marks event lists.
			row.SetData( list_area, i , (i < CommonLib.Singleton<SaveDataManager>.Instance.GetCurrentAreaIdx(list_area.list_name)),  type_dungeon == DungeonType.Event);
			row.act_click = OnClickArea;
			row_cnt ++;
			cnt--;
			ListData.Add(row_obj.GetComponent<MotionTween>());
			ListData[i].StartMotion((sheet_cnt-i) * MotionTween.LIST_INTERVAL_TIME);
		}
		

		// Back returns to Open, which for event lists also re-reads the server clock.
		CommonLib.Singleton<Scene_Home>.Instance.SetBackButton(true,()=>{
			Open();
		});
		
		//ダミーの調整
		float dummy_height = DUMMY_SIZE_HEIGHT > Mathf.Abs(LIST_OFFSET_Y) * row_cnt ? 
			DUMMY_SIZE_HEIGHT : 
			(DUMMY_SIZE_HEIGHT + ((Mathf.Abs(LIST_OFFSET_Y) * row_cnt) - DUMMY_SIZE_HEIGHT));

		sp_dummy.SetRect(0,0,DUMMY_SIZE_WIDTH,dummy_height);
		sp_dummy.transform.SetLocalPositionX(-50f);
		sp_dummy.transform.SetLocalPositionY(-((dummy_height-DUMMY_SIZE_HEIGHT) / 2));
		
		col_dummy.size = new Vector3(DUMMY_SIZE_WIDTH,dummy_height,0);
		
		scroll_view.ResetPosition();
	}
	
	ExcelData_DungeonArea.DungeonAreaList select_area_list;
	/// <summary>
	/// _row is null when the confirm step's back button re-enters here. Every check below runs
	/// again in that case, and the party query is repeated.
	/// </summary>
	public void OnClickArea( int _id, Quest_Area_Row _row )
	{
		type_layout = LayoutType.FriendSelect;
		//スタミナのチェック
		select_area_list = excel_data.cell_list[select_dungeon_id];
		select_area_id = _id;
		
		if( _row != null ) layout_confirm.SetAreaData( _row, select_area_list.list_dungeon_area_data[select_area_id] );

		// Stamina blocks the step when SaveDataManager.Stamina is below the cost. If
		// CalcCurrentStamina is also below it, only a message is shown. Otherwise a refill for 100
		// Orb is offered: it deducts the Orb, sends the new total, reports the healed amount, and
		// sets Stamina to CalcCurrentStamina. Either way the method returns, so the player must
		// tap the area again.
		if(SaveDataManager.Stamina < select_area_list.list_dungeon_area_data[select_area_id].stamina)
		{
 			if(CommonLib.Singleton<PlayerManager>.Instance.CalcCurrentStamina() < select_area_list.list_dungeon_area_data[select_area_id].stamina)
			{
		 		CommonLib.Singleton<DialogManager>.Instance.OpenCommonMessage(DialogCommonMessage.Type.Simple_Close, StringTable.SHORTAGE_MAX_STAMINA, ()=>{},null,null);
				return;
			}
			CommonLib.Singleton<DialogManager>.Instance.OpenCommonMessage(DialogCommonMessage.Type.Stamina_Select, StringTable.SHORTAGE_STAMINA.Replace("<price>", 100.ToString()), ()=>{}, ()=>{
				if (SaveDataManager.Orb < 100)
				{
					CommonLib.Singleton<DialogManager>.Instance.OpenCommonMessage(DialogCommonMessage.Type.Shortage_Currency, StringTable.SHORTAGE_DP, ()=>{}, ()=>{CommonLib.Singleton<Scene_Home>.Instance.OnClickShop();}, null);
				}else{
					SaveDataManager.Orb -= 100;
					CommonLib.Singleton<DialogManager>.Instance.StartConnect(new NiftyNetwork.CallBackData(_data=>{})).CallSetOrb(SaveDataManager.Orb);
					CommonLib.Singleton<NiftyNetwork>.Instance.StaminaHealed(CommonLib.Singleton<PlayerManager>.Instance.CalcCurrentStamina() - SaveDataManager.Stamina, true);
					SaveDataManager.Stamina = (CommonLib.Singleton<PlayerManager>.Instance.CalcCurrentStamina());
					CommonLib.Singleton<DialogManager>.Instance.OpenCommonMessage(DialogCommonMessage.Type.Simple_Close, StringTable.RECOVERY_STAMINA,()=>{},null, null);
				}
			}, null);
			return;
		}


		//アイテム装備と、消費枠の確認
		if(SaveDataManager.ItemEquipSlotCurrent > SaveDataManager.ItemEquipSlotMax )
		{
			CommonLib.Singleton<DialogManager>.Instance.OpenCommonMessage(DialogCommonMessage.Type.Slot_Select, StringTable.SHOTAGE_ITEM_EQUIP_SLOT, ()=>{},()=>{CommonLib.Singleton<Scene_Home>.Instance.OnClickShop();},()=>{CommonLib.Singleton<Scene_Home>.Instance.OnClickItem();});
			return;
		}else if(SaveDataManager.ItemConsumeSlotCurrent > SaveDataManager.ItemConsumeSlotMax ){
			//通常使用品の枠確認
			CommonLib.Singleton<DialogManager>.Instance.OpenCommonMessage(DialogCommonMessage.Type.Slot_Select, StringTable.SHOTAGE_ITEM_CONSUME_SLOT, ()=>{},()=>{CommonLib.Singleton<Scene_Home>.Instance.OnClickShop();},()=>{CommonLib.Singleton<Scene_Home>.Instance.OnClickItem();});
			return;
		}


		//武器種の確認
		ExcelData_DungeonArea.Type type = select_area_list.list_dungeon_area_data[select_area_id].type;
		// Fixed-weapon areas map to an item type, and the check passes if any of the three equip
		// slots ArrayEquip[0..2] holds that type.
		if( type == ExcelData_DungeonArea.Type.FIX_WEPON_SWORD    ||	
			type == ExcelData_DungeonArea.Type.FIX_WEPON_LARGESWORD ||
			type == ExcelData_DungeonArea.Type.FIX_WEPON_DAGGER   ||
			type == ExcelData_DungeonArea.Type.FIX_WEPON_SPEAR    ||
			type == ExcelData_DungeonArea.Type.FIX_WEPON_AX       ||
			type == ExcelData_DungeonArea.Type.FIX_WEPON_MAGIC      
		)
		{
			ExcelData_Item.Type weapon_type = ExcelData_Item.Type.NORMAL;
			if( type == ExcelData_DungeonArea.Type.FIX_WEPON_SWORD)     {weapon_type = ExcelData_Item.Type.SWORD;}
			else if(type == ExcelData_DungeonArea.Type.FIX_WEPON_LARGESWORD){weapon_type = ExcelData_Item.Type.LARGE_SWORD;}
			else if(type == ExcelData_DungeonArea.Type.FIX_WEPON_DAGGER)    {weapon_type = ExcelData_Item.Type.DAGGER;}
			else if(type == ExcelData_DungeonArea.Type.FIX_WEPON_SPEAR)     {weapon_type = ExcelData_Item.Type.SPEAR;}
			else if(type == ExcelData_DungeonArea.Type.FIX_WEPON_AX)        {weapon_type = ExcelData_Item.Type.AX;}
			else if(type == ExcelData_DungeonArea.Type.FIX_WEPON_MAGIC)      {weapon_type = ExcelData_Item.Type.MAGIC;}
			Debug.Log("指定武器:" + weapon_type);
			//武器と一致しているかどうか
			bool hit_1,hit_2,hit_3;
			hit_1 = ItemManager.GetItemData(PlayerManager.ArrayEquip[0]).ItemData.type == weapon_type;
			hit_2 = ItemManager.GetItemData(PlayerManager.ArrayEquip[1]).ItemData.type == weapon_type;
			hit_3 = ItemManager.GetItemData(PlayerManager.ArrayEquip[2]).ItemData.type == weapon_type;
			Debug.Log(hit_1 +" ＋ "+ hit_2 +" ＋ "+ hit_3);
			if(!(hit_1 || hit_2 || hit_3))
			{
				CommonLib.Singleton<DialogManager>.instance.OpenCommonMessage(DialogCommonMessage.Type.Simple_Close, StringTable.SPECIFICATION_NOT_WEPON,()=>{},null,null);
				return;
			}
		}
		
		// Cleared before the asynchronous party query; CallBackData fills it and builds the friend
		// step.
		party_data = new List<NiftyNetwork.ReturnData.UserData>();
		CommonLib.Singleton<DialogManager>.Instance.StartConnect(CallBackData).CallFindParty(PlayerManager.BaseStatus.level);
	}
	/// <summary>
	/// On failure this only logs, so the area list stays on screen.
	/// </summary>
	void CallBackData( NiftyNetwork.ReturnData value )
	{
		if( !value.success ){ Debug.Log("失敗"); return; }
		Debug.Log("成功");
		
		// フレンド候補の取得が成功した時の処理
		party_data = value.party.party;
		label_caption.text = StringTable.LAYOUT_QUEST_CAPTION_FRIEND;
		label_caption.transform.SetLocalScaleX(1f);
		foreach(Transform child in scroll_view.transform)
		{
			if(string.Compare(child.name, "_dummy") == 0)continue;
			Destroy(child.gameObject);
		}
		
		int cnt = 0;
		ListData = new List<MotionTween>();
		
		motionTweenManager.StartMotion();
		// Candidate rows stack top-down at 240-unit spacing, and each tween delay grows with its
		// index.
		for(int i = 0; i < party_data.Count; i++ )
		{
			GameObject row_obj = NGUITools.AddChild(scroll_view.gameObject,prefab_friend_row);
			Quest_Friend_Row row = row_obj.GetComponent<Quest_Friend_Row>();
			row_obj.transform.SetLocalPosition(LIST_START_X, LIST_START_FRIEND_Y + (i * LIST_OFFSET_FRIEND_Y), 0);
			row.act_click = OnClickFriend;
			row.SetData( party_data[i] );
			cnt ++;
			ListData.Add(row_obj.GetComponent<MotionTween>());
			ListData[i].StartMotion(i * MotionTween.LIST_INTERVAL_TIME);
		}
		{
			// An extra row with no user data is added after the candidates. OnClickFriend treats
			// its empty UserName as going without a friend.
			GameObject row_obj = NGUITools.AddChild(scroll_view.gameObject,prefab_friend_row);
			Quest_Friend_Row row = row_obj.GetComponent<Quest_Friend_Row>();
			row_obj.transform.SetLocalPosition(LIST_START_X, LIST_START_FRIEND_Y + (party_data.Count * LIST_OFFSET_FRIEND_Y), 0);
			row.label_name.text = StringTable.LAYOUT_QUEST_NO_FRIED;
			row.SetData();
			row.act_click = OnClickFriend;
			cnt ++;
			row_obj.GetComponent<MotionTween>().StartMotion(0);
			
			CommonLib.Singleton<Scene_Home>.Instance.SetBackButton(true,()=>{
				OnClickDungeon( select_dungeon_id, null );
			});

			
			//ダミーの調整
			float dummy_height = DUMMY_SIZE_HEIGHT > Mathf.Abs(LIST_OFFSET_FRIEND_Y) * cnt ? 
				DUMMY_SIZE_HEIGHT : 
				(DUMMY_SIZE_HEIGHT + ((Mathf.Abs(LIST_OFFSET_FRIEND_Y) * cnt) - DUMMY_SIZE_HEIGHT));

			sp_dummy.SetRect(0,0,DUMMY_SIZE_WIDTH,dummy_height);
			sp_dummy.transform.SetLocalPositionX(-50f);
			sp_dummy.transform.SetLocalPositionY(-((dummy_height-DUMMY_SIZE_HEIGHT) / 2));
			
			col_dummy.size = new Vector3(DUMMY_SIZE_WIDTH,dummy_height,0);

			scroll_view.ResetPosition();
		}
	}
	/// <summary>
	/// Clears the rows, hides the list and shows the confirm panel. The back handler restores the
	/// list by re-running OnClickArea.
	/// </summary>
	public void OnClickFriend( Quest_Friend_Row _row, NiftyNetwork.ReturnData.UserData _data )
	{
		type_layout = LayoutType.StartConfirm;
		row_select = _row;
		foreach(Transform child in scroll_view.transform)
		{
			if(string.Compare(child.name, "_dummy") == 0)continue;
			Destroy(child.gameObject);
		}
		scroll_view.ResetPosition();
		
		if(string.IsNullOrEmpty(_row.UserName))
		{
			layout_confirm.SetFriendData();//空からなのでわたすのは自分
		}else{
			layout_confirm.SetFriendData(_data);
		}
		CommonLib.Singleton<Scene_Home>.Instance.SetBackButton(true,()=>{
			Root_list.SetActive(true);
			layout_confirm.gameObject.SetActive(false);
			OnClickArea(select_area_id, null);
		});
		Root_list.SetActive(false);
		layout_confirm.gameObject.SetActive(true);
		label_caption.text = StringTable.LAYOUT_QUEST_CAPTION_CONFIRM;
	}
	
	int load_idx = 0;
	/// <summary>
	/// Spends the area's stamina, records today's run for the daily-limit filter in Open, then
	/// fades to black and starts loading inside the fade callback.
	/// </summary>
	void StartQuest( Quest_Friend_Row _row )
	{
		CommonLib.Singleton<AudioManager>.Instance.StopBgm();
		//一緒に出掛けるフレンド設定
		select_friend_row = _row;
		select_area_list = excel_data.cell_list[select_dungeon_id];
		
		//スタミナ消費、時間を進める
		SaveDataManager.Stamina -= select_area_list.list_dungeon_area_data[select_area_id].stamina;
		// StaminaDown is sent only when stamina is now below CalcCurrentStamina.
		if(SaveDataManager.Stamina < CommonLib.Singleton<PlayerManager>.Instance.CalcCurrentStamina())
		{
			CommonLib.Singleton<NiftyNetwork>.Instance.StaminaDown();
		}
 		
 		//日付のクエストを更新
		CommonLib.Singleton<SaveDataManager>.Instance.UpdateDateQuest(select_area_list.list_name, CommonLib.Singleton<NiftyNetwork>.Instance.GetClock().ToShortDateString());
		
		SaveDataManager.IsQuestRetryAds = true;
		InputManager.IsBackKeyAccept = false;
		ScreenManager.FadeIn(0.3f, ScreenManager.FadeColor.Black);
		ScreenManager.WaitFadeAfterExec(()=>{
			// IsNoAds forces load_idx to 1 each time, so the native-ad path at 0 is never taken.
			// Otherwise the sequence runs 0, 1, 2, 0, …
			if(SaveDataManager.IsNoAds)
			{
				load_idx = 1;
			}
			
			if (load_idx == 0) {
				//ネイティブ広告ロードは最速
				AdManager.Instance.ShowNativeAd(true);
					CommonLib.Singleton<Layout_LoadingAd>.Instance.SetType(Layout_LoadingAd.Type.Quest);

					//フレンド設定
					if(!string.IsNullOrEmpty(_row.UserName))
					{
						Debug.Log("フレンド上書き");
						CommonLib.Singleton<PlayerManager>.Instance.SetFriend(_row);
						//よいしょで仲よし度上昇
						SaveDataManager.Fp += _row.IsFriend?30:10;
					}
					//ダンジョン周りの設定
					CommonLib.Singleton<MainGameManager>.Instance.SetDungeonArea(type_dungeon, select_area_list, select_dungeon_id, select_area_id);
					//この時点で遊び場をロード
					CommonLib.Singleton<MainGameManager>.Instance.SetNativeLoadAd();
			}else {
				//tipsありでのロード広告表示
				ScreenManager.SetLoadTips(true, null);
				// Only the tips path fades back out here.
				ScreenManager.FadeOut(0.3f, ScreenManager.FadeColor.Black);
				//フレンド設定
				if(!string.IsNullOrEmpty(select_friend_row.UserName))
				{
					Debug.Log("フレンド上書き");
					CommonLib.Singleton<PlayerManager>.Instance.SetFriend(select_friend_row);
					//よいしょで仲よし度上昇
					SaveDataManager.Fp += select_friend_row.IsFriend?30:10;
				}
				//ダンジョン周りの設定
				CommonLib.Singleton<MainGameManager>.Instance.SetDungeonArea(type_dungeon, select_area_list, select_dungeon_id, select_area_id);
				CommonLib.Singleton<MainGameManager>.Instance.SetTipsLoad();
			}
			//どちらのロードをするか
			load_idx = (load_idx + 1) % LOAD_SWITCH_CNT;
		});
		
		
	}
	//ゲームスタート
	public void OnClickQuestStart()
	{

		// Event lists are weekday-filtered, so a day change since Open shows a message and
		// rebuilds the list instead of starting.
		if(type_dungeon == DungeonType.Event)
		{
			if(current_week != (int)CommonLib.Singleton<NiftyNetwork>.Instance.GetClock().DayOfWeek)
			{
				CommonLib.Singleton<DialogManager>.Instance.OpenCommonMessage(DialogCommonMessage.Type.Simple_Close,StringTable.LAYOUT_QUEST_WEEK_CHANGE,()=>{Open();},null,null);
				return;
			}
		}
		//フレンドの通知を飛ばして
		CommonLib.Singleton<DialogManager>.Instance.StartConnect( (value)=>{
			if( !value.success ){ 
				Debug.Log("失敗");
				return;
			}
			StartQuest( row_select );
		} ).CallTogether( row_select.UserId, !string.IsNullOrEmpty(row_select.UserName));
	}
	/// <summary>
	/// Returns true to claim the back key whenever the home root is current and the picker is past
	/// the dungeon step. The back button is pressed only if no dialog is open. Returns false
	/// otherwise so the caller handles it.
	/// </summary>
	public override bool DoBack()
	{
		if(	CommonLib.Singleton<Scene_Home>.Instance.CurrentRoot == Scene_Home.Root.Home )
		{
			if(type_layout != LayoutType.DungeonSelect)
			{
				if(!CommonLib.Singleton<DialogManager>.Instance.IsShowDialog())
				{
					CommonLib.Singleton<Scene_Home>.Instance.OnClickBackButton();
				}
				return true;
			}
		}
		
		return false;
	}

}
