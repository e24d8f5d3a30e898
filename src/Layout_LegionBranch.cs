/*
 * Drives a panel with four tabs: normal missions, daily missions, presents and a cheer form. Open
 * resets the tab and fetches the present list from the server. It then picks the present tab if
 * any present is unreceived, otherwise the daily tab. Each list tab clears the scroll view,
 * rebuilds rows from mission tables or the fetched presents, and resizes a backdrop so the list
 * can scroll. Progress comes from AchievementManager totals or daily counters, clamped to each
 * mission's target. OnClickCollectivelyReceive gathers every claimable present and mission reward,
 * checks item slot limits, then grants them, calling the server only when orbs are involved.
 */
using System;
using System.Collections.Generic;
using CommonLib;
using UnityEngine;

public class Layout_LegionBranch : Singleton<Layout_LegionBranch>
{
	public GameObject prefab_mission;

	public GameObject prefab_present;

	public GameObject obj_layout_list;

	public GameObject obj_layout_cheer;

	/// <summary>
	/// Tab button sprites and labels, indexed by the integer value of RootType. SetTab assumes
	/// index i is the button for RootType i, so their order must follow the enum.
	/// </summary>
	public UISprite[] array_sp_tab;

	public UILabel[] array_label_tab;

	public UIScrollView scroll_view;

	/// <summary>
	/// Backdrop sprite and collider behind the rows. Each list tab resizes both to cover all rows,
	/// so the scroll view has content of the right height to drag.
	/// </summary>
	public UISprite sp_dummy;

	public BoxCollider col_dummy;

	public UIInput input_name;

	[SerializeField]
	private MotionTweenManager motionTweenManager;

	/// <summary>
	/// Tab currently shown. OnClickCollectivelyReceive reads it to rebuild the same list after
	/// granting rewards.
	/// </summary>
	private Layout_LegionBranch.RootType root_type;

	/// <summary>
	/// Present list from the last successful CallPresentGetList in Open, and null before that. The
	/// present tab and collective receive therefore need Open's callback to have succeeded first.
	/// </summary>
	private NiftyNetwork.ReturnData.PresentData present_data;

	public void Open()
	{
		this.motionTweenManager.StartMotion();
		// EventDelegate.Set replaces earlier onChange handlers, so calling Open again does not
		// stack filters. Each edit writes back the value returned by InputCheck.DelWord.
		EventDelegate.Set(this.input_name.onChange, delegate
		{
			this.input_name.value = InputCheck.DelWord(this.input_name.value);
		});
		// Present is set up front so the tab highlight and list layer are valid while the request
		// is pending. The callback later switches to the real tab.
		this.root_type = Layout_LegionBranch.RootType.Present;
		this.SetTab(this.root_type);
		// Removes old rows but spares the child named "_dummy". Unity's Destroy is deferred to the
		// end of the frame, so deleting while iterating the transform does not disturb the loop.
		foreach (Transform child in this.scroll_view.transform)
		{
			if (child.name != "_dummy")
			{
				UnityEngine.Object.Destroy(child.gameObject);
			}
		}
		Singleton<Scene_Home>.Instance.SetBackButton(true, delegate
		{
			Singleton<Scene_Home>.Instance.OnClickHome();
		});
		Singleton<DialogManager>.Instance.StartConnect(delegate(NiftyNetwork.ReturnData _data)
		{
			// On failure only a log line is written and present_data keeps its previous value, so
			// the panel stays on the emptied present layout.
			if (!_data.success)
			{
				UnityEngine.Debug.Log("失敗");
				return;
			}
			this.present_data = _data.presentData;
			// Presents are identified by their date: a present counts as unreceived when its date
			// is not in the local receive record. For example, 3 presents with 1 date already
			// recorded gives 2, which is stored in temp_present_notify_cnt.
			int unreceived_cnt = 0;
			for (int i = 0; i < this.present_data.present.Count; i++)
			{
				if (!SaveDataManager.PresentReceive.IsCheckReceived(this.present_data.present[i].date))
				{
					unreceived_cnt++;
				}
			}
			SaveDataManager.temp_present_notify_cnt = unreceived_cnt;
			Singleton<SaveDataManager>.Instance.CheckLoginDateTime(_data.time.nowDateTime);
			// A zero count opens the daily tab instead of an empty present list.
			if (unreceived_cnt <= 0)
			{
				this.OnClickDailyMissionTab();
			}
			else
			{
				this.OnClickPresenetTab();
			}
			// The tutorial flag stays 0 until the navigator's close callback stores 1, so the
			// navigator shows on every Open until it has been dismissed once.
			if (Singleton<SaveDataManager>.Instance.GetTutorialData((int)Tutorial.LEGION_BRANCH) <= 0)
			{
				Singleton<DialogManager>.Instance.OpenNavigator(delegate
				{
					Singleton<SaveDataManager>.Instance.SetTutorialData((int)Tutorial.LEGION_BRANCH, 1);
				}, ExcelData_Navigator.SceneType.TutorialLegionBranch);
			}
		}).CallPresentGetList();
	}

	/// <summary>
	/// Returns progress toward a normal mission, read from the lifetime totals for its achieve type
	/// and clamped to the target. Types not listed give 0.
	/// </summary>
	public int GetCurrentNumNormalMission(ExcelData_Mission.MissionData _data)
	{
		int achieve_num = _data.achieve_num;
		int current_num = 0;
		switch (_data.achieve_type)
		{
		case ExcelData_Mission.AchieveType.LOGIN:
			current_num = AchievementManager.TotalData.play_dates;
			break;
		case ExcelData_Mission.AchieveType.DAMAGE:
			current_num = AchievementManager.TotalData.maximum_damage;
			break;
		case ExcelData_Mission.AchieveType.RETRY:
			current_num = AchievementManager.TotalData.retry;
			break;
		case ExcelData_Mission.AchieveType.LEVEL:
			current_num = PlayerManager.BaseStatus.level;
			break;
		case ExcelData_Mission.AchieveType.DUNGEON_CLEAR:
			// Dungeon progress is pass or fail: 1 when the current dungeon index exceeds
			// achieve_num + 1, else 0. The target becomes 1 so the clamp matches callers'
			// need_num. For example, achieve_num 3 needs an index of at least 5.
			if (Singleton<SaveDataManager>.Instance.GetCurrentDungeonIdx(true) > _data.achieve_num + 1)
			{
				current_num = 1;
			}
			else
			{
				current_num = 0;
			}
			achieve_num = 1;
			break;
		case ExcelData_Mission.AchieveType.QUEST_CLEAR:
			current_num = AchievementManager.TotalData.quest_clear;
			break;
		case ExcelData_Mission.AchieveType.ENEMY_DEFEAT:
			current_num = AchievementManager.TotalData.enemy_defeat;
			break;
		case ExcelData_Mission.AchieveType.FRIEND_NUM:
			current_num = AchievementManager.TotalData.friend_num;
			break;
		case ExcelData_Mission.AchieveType.COLOSSEUM_TOTAL_NUM:
			// Total colosseum matches is wins plus losses.
			current_num = AchievementManager.TotalData.colosseum_win + AchievementManager.TotalData.colosseum_lose;
			break;
		case ExcelData_Mission.AchieveType.MONSTER_SHPERE_TOTAL_NUM:
			current_num = AchievementManager.TotalData.monster_sphere;
			break;
		case ExcelData_Mission.AchieveType.DAILY_CLEAR:
			current_num = AchievementManager.TotalData.daily_clear;
			break;
		case ExcelData_Mission.AchieveType.NICKNAME_NUM:
			current_num = AchievementManager.GetNicknameCnt();
			break;
		case ExcelData_Mission.AchieveType.COLOSSEUM_WIN_NUM:
			current_num = AchievementManager.TotalData.colosseum_win;
			break;
		case ExcelData_Mission.AchieveType.MUNIMUNI_NUM:
			current_num = AchievementManager.TotalData.munimuni;
			break;
		case ExcelData_Mission.AchieveType.BREAK_ORE:
			current_num = AchievementManager.TotalData.break_ore;
			break;
		case ExcelData_Mission.AchieveType.STRENGTH:
			current_num = AchievementManager.TotalData.strength;
			break;
		}
		// Clamp so progress never exceeds the target: 12 logins against a target of 10 returns 10.
		// Callers compare the result with >=, so the clamp does not change whether a mission
		// counts as achieved.
		current_num = ((current_num > achieve_num) ? achieve_num : current_num);
		return current_num;
	}

	/// <summary>
	/// Same as GetCurrentNumNormalMission, but it reads AchievementManager.DailyData and has no
	/// dungeon special case.
	/// </summary>
	public int GetCurrentNumDailyMission(ExcelData_Mission.MissionData _data)
	{
		int achieve_num = _data.achieve_num;
		int current_num = 0;
		switch (_data.achieve_type)
		{
		case ExcelData_Mission.AchieveType.LOGIN:
			current_num = AchievementManager.DailyData.play_dates;
			break;
		case ExcelData_Mission.AchieveType.DAMAGE:
			current_num = AchievementManager.DailyData.maximum_damage;
			break;
		case ExcelData_Mission.AchieveType.RETRY:
			current_num = AchievementManager.DailyData.retry;
			break;
		case ExcelData_Mission.AchieveType.LEVEL:
		// These types always report 0 here, so a daily mission of such a type counts as achieved
		// only if its achieve_num is 0 or less.
		case ExcelData_Mission.AchieveType.DUNGEON_CLEAR:
		case ExcelData_Mission.AchieveType.NICKNAME_NUM:
			current_num = 0;
			break;
		case ExcelData_Mission.AchieveType.QUEST_CLEAR:
			current_num = AchievementManager.DailyData.quest_clear;
			break;
		case ExcelData_Mission.AchieveType.ENEMY_DEFEAT:
			current_num = AchievementManager.DailyData.enemy_defeat;
			break;
		case ExcelData_Mission.AchieveType.FRIEND_NUM:
			current_num = AchievementManager.DailyData.friend_num;
			break;
		case ExcelData_Mission.AchieveType.COLOSSEUM_TOTAL_NUM:
			current_num = AchievementManager.DailyData.colosseum_win + AchievementManager.DailyData.colosseum_lose;
			break;
		case ExcelData_Mission.AchieveType.MONSTER_SHPERE_TOTAL_NUM:
			current_num = AchievementManager.DailyData.monster_sphere;
			break;
		case ExcelData_Mission.AchieveType.DAILY_CLEAR:
			current_num = AchievementManager.DailyData.daily_clear;
			break;
		case ExcelData_Mission.AchieveType.COLOSSEUM_WIN_NUM:
			current_num = AchievementManager.DailyData.colosseum_win;
			break;
		case ExcelData_Mission.AchieveType.MUNIMUNI_NUM:
			current_num = AchievementManager.DailyData.munimuni;
			break;
		case ExcelData_Mission.AchieveType.BREAK_ORE:
			current_num = AchievementManager.DailyData.break_ore;
			break;
		case ExcelData_Mission.AchieveType.STRENGTH:
			current_num = AchievementManager.DailyData.strength;
			break;
		}
		current_num = ((current_num > achieve_num) ? achieve_num : current_num);
		return current_num;
	}

	/// <summary>
	/// Counts missions whose reward can be claimed now, using the list tabs' filters. These are
	/// uncleared normal missions in cell_list[0] at target whose req_id is -1 or already cleared,
	/// plus uncleared daily missions at target.
	/// </summary>
	public int GetMissionAchieveCnt()
	{
		int achieve_cnt = 0;
		ExcelData_Mission.MissionList missionList = DatabaseManager.Misson.cell_list[0];
		ExcelData_Mission.MissionData missionData = null;
		for (int i = 0; i < missionList.list_mission_data.Count; i++)
		{
			missionData = missionList.list_mission_data[i];
			if (!SaveDataManager.MissionData.IsNormalMissionClear(missionData.id))
			{
				// req_id -1 means no prerequisite; otherwise the mission is skipped until its
				// prerequisite is cleared. Only one pass is made, so a follow-up that would unlock
				// once its prerequisite is claimed is not counted.
				if (missionData.req_id == -1 || SaveDataManager.MissionData.IsNormalMissionClear(missionData.req_id))
				{
					int need_num = missionData.achieve_num;
					// A DUNGEON_CLEAR mission needs only 1 because its progress is reported as 0
					// or 1.
					if (missionData.achieve_type == ExcelData_Mission.AchieveType.DUNGEON_CLEAR)
					{
						need_num = 1;
					}
					if (this.GetCurrentNumNormalMission(missionData) >= need_num)
					{
						achieve_cnt++;
					}
				}
			}
		}
		int count = SaveDataManager.MissionData.list_daily_mission.Count;
		for (int j = 0; j < count; j++)
		{
			if (!SaveDataManager.MissionData.IsDailyMissionClear(SaveDataManager.MissionData.list_daily_mission[j]))
			{
				missionData = DatabaseManager.Misson.GetDataAtId(SaveDataManager.MissionData.list_daily_mission[j]);
				if (this.GetCurrentNumDailyMission(missionData) >= missionData.achieve_num)
				{
					achieve_cnt++;
				}
			}
		}
		return achieve_cnt;
	}

	/// <summary>
	/// Lists open normal missions in two passes over cell_list[0] in table order: achieved ones
	/// first, then unfinished ones. Cleared missions and those with an uncleared prerequisite are
	/// left out.
	/// </summary>
	public void OnClickNormalMissionTab()
	{
		this.root_type = Layout_LegionBranch.RootType.Mission;
		this.SetTab(this.root_type);
		foreach (Transform child in this.scroll_view.transform)
		{
			if (child.name != "_dummy")
			{
				UnityEngine.Object.Destroy(child.gameObject);
			}
		}
		int row_cnt = 0;
		ExcelData_Mission.MissionList missionList = DatabaseManager.Misson.cell_list[0];
		ExcelData_Mission.MissionData missionData = null;
		for (int i = 0; i < missionList.list_mission_data.Count; i++)
		{
			missionData = missionList.list_mission_data[i];
			if (!SaveDataManager.MissionData.IsNormalMissionClear(missionData.id))
			{
				if (missionData.req_id == -1 || SaveDataManager.MissionData.IsNormalMissionClear(missionData.req_id))
				{
					int need_num = missionData.achieve_num;
					if (missionData.achieve_type == ExcelData_Mission.AchieveType.DUNGEON_CLEAR)
					{
						need_num = 1;
					}
					if (this.GetCurrentNumNormalMission(missionData) >= need_num)
					{
						// Row y is LIST_START_Y minus row_cnt times LIST_OFFSET, so rows 0, 1 and
						// 2 sit at 358, 125 and -108. The motion delay uses row_cnt after the
						// increment, so the first row waits one LIST_INTERVAL_TIME and each later
						// row one more.
						GameObject row_obj = NGUITools.AddChild(this.scroll_view.gameObject, this.prefab_mission);
						Mission_Row row = row_obj.GetComponent<Mission_Row>();
						row_obj.transform.SetLocalPosition(0f, this.LIST_START_Y - row_cnt * this.LIST_OFFSET, 0f);
						row.SetData(missionData.id, this.root_type);
						row_cnt++;
						row_obj.GetComponent<MotionTween>().StartMotion(row_cnt * MotionTween.LIST_INTERVAL_TIME);
					}
				}
			}
		}
		// The second pass reuses row_cnt, so unfinished missions continue below the achieved ones.
		for (int j = 0; j < missionList.list_mission_data.Count; j++)
		{
			missionData = missionList.list_mission_data[j];
			if (!SaveDataManager.MissionData.IsNormalMissionClear(missionData.id))
			{
				if (missionData.req_id == -1 || SaveDataManager.MissionData.IsNormalMissionClear(missionData.req_id))
				{
					int need_num = missionData.achieve_num;
					if (missionData.achieve_type == ExcelData_Mission.AchieveType.DUNGEON_CLEAR)
					{
						need_num = 1;
					}
					if (this.GetCurrentNumNormalMission(missionData) < need_num)
					{
						GameObject row_obj = NGUITools.AddChild(this.scroll_view.gameObject, this.prefab_mission);
						Mission_Row row = row_obj.GetComponent<Mission_Row>();
						row_obj.transform.SetLocalPosition(0f, this.LIST_START_Y - row_cnt * this.LIST_OFFSET, 0f);
						row.SetData(missionData.id, this.root_type);
						row_cnt++;
						row_obj.GetComponent<MotionTween>().StartMotion(row_cnt * MotionTween.LIST_INTERVAL_TIME);
					}
				}
			}
		}
		// Equals the larger of DUMMY_SIZE_HEIGHT and the rows' total height. With 3 rows, 699 is
		// below 1010, so 1010 is kept; with 6 rows it gives 1010 + (1398 - 1010) = 1398.
		float dummy_height = ((this.DUMMY_SIZE_HEIGHT > Mathf.Abs(this.LIST_OFFSET) * row_cnt) ? this.DUMMY_SIZE_HEIGHT : (this.DUMMY_SIZE_HEIGHT + (Mathf.Abs(this.LIST_OFFSET) * row_cnt - this.DUMMY_SIZE_HEIGHT)));
		this.sp_dummy.SetRect(0f, 0f, this.DUMMY_SIZE_WIDTH, dummy_height);
		this.sp_dummy.transform.SetLocalPositionX(-50f);
		// Moves the backdrop down by half its growth so its top edge stays in place; a height of
		// 1398 shifts it by -194. ResetPosition then returns the scroll view to its start for the
		// new bounds.
		this.sp_dummy.transform.SetLocalPositionY(-((dummy_height - this.DUMMY_SIZE_HEIGHT) / 2f));
		this.col_dummy.size = new Vector3(this.DUMMY_SIZE_WIDTH, dummy_height);
		this.scroll_view.ResetPosition();
	}

	/// <summary>
	/// Lists the daily missions in list_daily_mission in three passes: achieved but unclaimed, then
	/// unfinished, then already cleared. Unlike the normal tab, cleared daily missions stay visible
	/// at the bottom.
	/// </summary>
	public void OnClickDailyMissionTab()
	{
		this.root_type = Layout_LegionBranch.RootType.Daily;
		this.SetTab(this.root_type);
		foreach (Transform child in this.scroll_view.transform)
		{
			if (child.name != "_dummy")
			{
				UnityEngine.Object.Destroy(child.gameObject);
			}
		}
		int count = SaveDataManager.MissionData.list_daily_mission.Count;
		int row_cnt = 0;
		for (int i = 0; i < count; i++)
		{
			// Rows are keyed by the id stored in list_daily_mission, and GetDataAtId supplies the
			// target to compare against.
			ExcelData_Mission.MissionData missionData = DatabaseManager.Misson.GetDataAtId(SaveDataManager.MissionData.list_daily_mission[i]);
			if (!SaveDataManager.MissionData.IsDailyMissionClear(SaveDataManager.MissionData.list_daily_mission[i]))
			{
				if (this.GetCurrentNumDailyMission(missionData) >= missionData.achieve_num)
				{
					GameObject row_obj = NGUITools.AddChild(this.scroll_view.gameObject, this.prefab_mission);
					Mission_Row row = row_obj.GetComponent<Mission_Row>();
					row_obj.transform.SetLocalPosition(0f, this.LIST_START_Y - row_cnt * this.LIST_OFFSET, 0f);
					row.SetData(SaveDataManager.MissionData.list_daily_mission[i], this.root_type);
					row_cnt++;
					UnityEngine.Debug.Log("a_plus:");
					row_obj.GetComponent<MotionTween>().StartMotion(row_cnt * MotionTween.LIST_INTERVAL_TIME);
				}
			}
		}
		for (int j = 0; j < count; j++)
		{
			ExcelData_Mission.MissionData missionData = DatabaseManager.Misson.GetDataAtId(SaveDataManager.MissionData.list_daily_mission[j]);
			if (!SaveDataManager.MissionData.IsDailyMissionClear(SaveDataManager.MissionData.list_daily_mission[j]))
			{
				if (this.GetCurrentNumDailyMission(missionData) < missionData.achieve_num)
				{
					GameObject row_obj = NGUITools.AddChild(this.scroll_view.gameObject, this.prefab_mission);
					Mission_Row row = row_obj.GetComponent<Mission_Row>();
					row_obj.transform.SetLocalPosition(0f, this.LIST_START_Y - row_cnt * this.LIST_OFFSET, 0f);
					row.SetData(SaveDataManager.MissionData.list_daily_mission[j], this.root_type);
					row_cnt++;
					row_obj.GetComponent<MotionTween>().StartMotion(row_cnt * MotionTween.LIST_INTERVAL_TIME);
				}
			}
		}
		// Claimed missions are listed without any progress check.
		for (int k = 0; k < count; k++)
		{
			ExcelData_Mission.MissionData missionData = DatabaseManager.Misson.GetDataAtId(SaveDataManager.MissionData.list_daily_mission[k]);
			if (SaveDataManager.MissionData.IsDailyMissionClear(SaveDataManager.MissionData.list_daily_mission[k]))
			{
				GameObject row_obj = NGUITools.AddChild(this.scroll_view.gameObject, this.prefab_mission);
				Mission_Row row = row_obj.GetComponent<Mission_Row>();
				row_obj.transform.SetLocalPosition(0f, this.LIST_START_Y - row_cnt * this.LIST_OFFSET, 0f);
				row.SetData(SaveDataManager.MissionData.list_daily_mission[k], this.root_type);
				row_cnt++;
				row_obj.GetComponent<MotionTween>().StartMotion(row_cnt * MotionTween.LIST_INTERVAL_TIME);
			}
		}
		float dummy_height = ((this.DUMMY_SIZE_HEIGHT > Mathf.Abs(this.LIST_OFFSET) * row_cnt) ? this.DUMMY_SIZE_HEIGHT : (this.DUMMY_SIZE_HEIGHT + (Mathf.Abs(this.LIST_OFFSET) * row_cnt - this.DUMMY_SIZE_HEIGHT)));
		this.sp_dummy.SetRect(0f, 0f, this.DUMMY_SIZE_WIDTH, dummy_height);
		this.sp_dummy.transform.SetLocalPositionX(-50f);
		this.sp_dummy.transform.SetLocalPositionY(-((dummy_height - this.DUMMY_SIZE_HEIGHT) / 2f));
		this.col_dummy.size = new Vector3(this.DUMMY_SIZE_WIDTH, dummy_height);
		this.scroll_view.ResetPosition();
	}

	/// <summary>
	/// Builds one row per unreceived present in present_data, in the order received from the
	/// server. Received presents are not shown.
	/// </summary>
	public void OnClickPresenetTab()
	{
		this.root_type = Layout_LegionBranch.RootType.Present;
		this.SetTab(this.root_type);
		foreach (Transform child in this.scroll_view.transform)
		{
			if (child.name != "_dummy")
			{
				UnityEngine.Object.Destroy(child.gameObject);
			}
		}
		int row_cnt = 0;
		for (int i = 0; i < this.present_data.present.Count; i++)
		{
			if (!SaveDataManager.PresentReceive.IsCheckReceived(this.present_data.present[i].date))
			{
				GameObject row_obj = NGUITools.AddChild(this.scroll_view.gameObject, this.prefab_present);
				Present_Row row = row_obj.GetComponent<Present_Row>();
				row_obj.transform.SetLocalPosition(0f, this.LIST_START_Y - row_cnt * this.LIST_OFFSET, 0f);
				row.SetData(this.present_data.present[i].message, this.present_data.present[i].code, this.present_data.present[i].number, this.present_data.present[i].date);
				row_cnt++;
				row_obj.GetComponent<MotionTween>().StartMotion(row_cnt * MotionTween.LIST_INTERVAL_TIME);
			}
		}
		float dummy_height = ((this.DUMMY_SIZE_HEIGHT > Mathf.Abs(this.LIST_OFFSET) * row_cnt) ? this.DUMMY_SIZE_HEIGHT : (this.DUMMY_SIZE_HEIGHT + (Mathf.Abs(this.LIST_OFFSET) * row_cnt - this.DUMMY_SIZE_HEIGHT)));
		this.sp_dummy.SetRect(0f, 0f, this.DUMMY_SIZE_WIDTH, dummy_height);
		this.sp_dummy.transform.SetLocalPositionX(-50f);
		this.sp_dummy.transform.SetLocalPositionY(-((dummy_height - this.DUMMY_SIZE_HEIGHT) / 2f));
		this.col_dummy.size = new Vector3(this.DUMMY_SIZE_WIDTH, dummy_height);
		this.scroll_view.ResetPosition();
	}

	/// <summary>
	/// Only switches the highlight and layers. No rows are rebuilt, so the list tabs' rows are left
	/// as they were.
	/// </summary>
	public void OnClickCheerTab()
	{
		this.root_type = Layout_LegionBranch.RootType.Cheer;
		this.SetTab(this.root_type);
	}

	/// <summary>
	/// Sends a cheer to the name typed in input_name while the cheer count from NiftyNetwork is
	/// below 3. At 3 or more no request is made.
	/// </summary>
	public void OnClickCheer()
	{
		if (Singleton<NiftyNetwork>.instance.GetCheerNum() >= 3)
		{
			Singleton<DialogManager>.Instance.OpenCommonMessage(DialogCommonMessage.Type.Simple_Close, StringTable.CHEER_MAX_OVER, delegate
			{
			}, null, null);
		}
		else
		{
			Singleton<DialogManager>.Instance.StartConnect(delegate(NiftyNetwork.ReturnData _data)
			{
				// A failed request reopens the panel, which resets to the present tab and fetches
				// the list again. Server error flags are then checked in order (own name, already
				// cheered, name not found), and the cheer succeeds only when none is set.
				if (!_data.success)
				{
					this.Open();
				}
				else if (_data.cheer.errorMyUserName)
				{
					Singleton<DialogManager>.Instance.OpenCommonMessage(DialogCommonMessage.Type.Simple_Close, StringTable.CHEER_ERROR_MY_USER_ID, delegate
					{
					}, null, null);
				}
				else if (_data.cheer.errorAlready)
				{
					Singleton<DialogManager>.Instance.OpenCommonMessage(DialogCommonMessage.Type.Simple_Close, StringTable.CHEER_ERROR_ALREADY, delegate
					{
					}, null, null);
				}
				else if (_data.cheer.errorNotFound)
				{
					Singleton<DialogManager>.Instance.OpenCommonMessage(DialogCommonMessage.Type.Simple_Close, StringTable.CHEER_ERROR_NOTFOUND, delegate
					{
					}, null, null);
				}
				else
				{
					// The 100 FP reward is added locally, and the same 100 fills the <price>
					// placeholder, so both numbers must change together. The <name> placeholder
					// takes the typed name.
					SaveDataManager.Fp += 100;
					string text = StringTable.CHEER_SUCCESS.Replace("<name>", this.input_name.value);
					text = text.Replace("<price>", string.Empty + 100);
					Singleton<DialogManager>.Instance.OpenCommonMessage(DialogCommonMessage.Type.Simple_Close, text, delegate
					{
					}, null, null);
				}
			}).CallCheer(this.input_name.value);
		}
	}

	/// <summary>
	/// Claims everything claimable at once in stages. Rewards are first tallied into orb, gold and
	/// a list of item ids, then slot limits are checked. Only if they pass are rewards granted,
	/// missions marked cleared, presents recorded as received and the data saved.
	/// </summary>
	public void OnClickCollectivelyReceive()
	{
		int orb = 0;
		int gold = 0;
		List<int> list_item = new List<int>();
		List<int> list_noraml_mission_id = new List<int>();
		List<int> list_daily_mission_id = new List<int>();
		int receive_cnt = 0;
		for (int i = 0; i < this.present_data.present.Count; i++)
		{
			if (!SaveDataManager.PresentReceive.IsCheckReceived(this.present_data.present[i].date))
			{
				// Code 20000 is summed into orb and 20001 into gold. Any other code is treated as
				// an item id added once per unit, so a present of 3 of item 5 adds 5 three times.
				int code = this.present_data.present[i].code;
				if (code != 20000)
				{
					if (code != 20001)
					{
						for (int j = 0; j < this.present_data.present[i].number; j++)
						{
							list_item.Add(this.present_data.present[i].code);
						}
					}
					else
					{
						gold += this.present_data.present[i].number;
					}
				}
				else
				{
					orb += this.present_data.present[i].number;
				}
				// receive_cnt counts claims, not units. Every unreceived present is later marked
				// received whatever its type.
				receive_cnt++;
			}
		}
		ExcelData_Mission.MissionList missionList = DatabaseManager.Misson.cell_list[0];
		ExcelData_Mission.MissionData missionData = null;
		for (int k = 0; k < missionList.list_mission_data.Count; k++)
		{
			missionData = missionList.list_mission_data[k];
			if (!SaveDataManager.MissionData.IsNormalMissionClear(missionData.id))
			{
				if (missionData.req_id == -1 || SaveDataManager.MissionData.IsNormalMissionClear(missionData.req_id))
				{
					int need_num = missionData.achieve_num;
					if (missionData.achieve_type == ExcelData_Mission.AchieveType.DUNGEON_CLEAR)
					{
						need_num = 1;
					}
					if (this.GetCurrentNumNormalMission(missionData) >= need_num)
					{
						int item_id = missionData.item_id;
						if (item_id != 20000)
						{
							if (item_id != 20001)
							{
								for (int l = 0; l < missionData.item_num; l++)
								{
									list_item.Add(missionData.item_id);
								}
							}
							else
							{
								gold += missionData.item_num;
							}
						}
						else
						{
							orb += missionData.item_num;
						}
						// The mission is marked cleared at once and k reset to -1 so the scan
						// restarts from the first entry. This skips it on later passes and lets a
						// follow-up whose req_id is this mission qualify in the same claim. For
						// example, achieved mission A and achieved mission B requiring A are both
						// claimed.
						SaveDataManager.MissionData.AddNormalMission(missionData.id);
						list_noraml_mission_id.Add(missionData.id);
						k = -1;
						receive_cnt++;
					}
				}
			}
		}
		int count = SaveDataManager.MissionData.list_daily_mission.Count;
		for (int m = 0; m < count; m++)
		{
			if (!SaveDataManager.MissionData.IsDailyMissionClear(SaveDataManager.MissionData.list_daily_mission[m]))
			{
				missionData = DatabaseManager.Misson.GetDataAtId(SaveDataManager.MissionData.list_daily_mission[m]);
				// Daily missions have no prerequisites, so one pass covers them. AddDailyMission
				// here is undone below before any reward is granted.
				if (this.GetCurrentNumDailyMission(missionData) >= missionData.achieve_num)
				{
					int item_id = missionData.item_id;
					if (item_id != 20000)
					{
						if (item_id != 20001)
						{
							for (int n = 0; n < missionData.item_num; n++)
							{
								list_item.Add(missionData.item_id);
							}
						}
						else
						{
							gold += missionData.item_num;
						}
					}
					else
					{
						orb += missionData.item_num;
					}
					SaveDataManager.MissionData.AddDailyMission(missionData.id);
					list_daily_mission_id.Add(missionData.id);
					receive_cnt++;
				}
			}
		}
		if (receive_cnt > 0)
		{
			// The temporary clear marks are undone here, so if a slot check below stops the claim,
			// no mission stays cleared. They are added again only when rewards are granted.
			for (int i = 0; i < list_noraml_mission_id.Count; i++)
			{
				SaveDataManager.MissionData.SubNormalMission(list_noraml_mission_id[i]);
			}
			for (int j = 0; j < list_daily_mission_id.Count; j++)
			{
				SaveDataManager.MissionData.SubDailyMission(list_daily_mission_id[j]);
			}
			// If equipment or consumable slots already exceed their maximum, a dialog offering the
			// shop or item screen opens instead and nothing is granted.
			if (SaveDataManager.ItemEquipSlotCurrent > SaveDataManager.ItemEquipSlotMax)
			{
				Singleton<DialogManager>.Instance.OpenCommonMessage(DialogCommonMessage.Type.Slot_Select, StringTable.SHOTAGE_ITEM_EQUIP_SLOT, delegate
				{
				}, delegate
				{
					Singleton<Scene_Home>.Instance.OnClickShop();
				}, delegate
				{
					Singleton<Scene_Home>.Instance.OnClickItem();
				});
			}
			else if (SaveDataManager.ItemConsumeSlotCurrent > SaveDataManager.ItemConsumeSlotMax)
			{
				Singleton<DialogManager>.Instance.OpenCommonMessage(DialogCommonMessage.Type.Slot_Select, StringTable.SHOTAGE_ITEM_CONSUME_SLOT, delegate
				{
				}, delegate
				{
					Singleton<Scene_Home>.Instance.OnClickShop();
				}, delegate
				{
					Singleton<Scene_Home>.Instance.OnClickItem();
				});
			}
			else
			{
				List<string> list_str = new List<string>();
				// Any orb reward goes through the server: CallSetOrb is sent the new total,
				// current Orb plus orb, and all local changes wait for its callback.
				// ChainSet(true) here and ChainSet(false) after saving bracket the request.
				if (orb > 0)
				{
					Singleton<DialogManager>.Instance.ChainSet(true);
					Singleton<DialogManager>.Instance.StartConnect(delegate(NiftyNetwork.ReturnData _data)
					{
						if (!_data.success)
						{
							// On failure the game returns to the title scene and none of the
							// tallied rewards are applied.
							Singleton<Layout_Etc>.Instance.LoadTitleScene();
						}
						else
						{
							if (orb > 0)
							{
								SaveDataManager.Orb += orb;
								list_str.Add(StringTable.LAYOUT_LEGION_BRANCH_COLLECT_ORB.Replace("<cnt>", orb.ToString()));
							}
							if (gold > 0)
							{
								SaveDataManager.Gold += gold;
								list_str.Add(StringTable.LAYOUT_LEGION_BRANCH_COLLECT_GOLD.Replace("<cnt>", gold.ToString()));
							}
							// Adds one entry per item unit, so list_str may repeat a name; orb and
							// gold each get a single line.
							for (int i = 0; i < list_item.Count; i++)
							{
								ItemManager.Add(list_item[i]);
								list_str.Add(DatabaseManager.Item.GetItemDataAtId(list_item[i]).name);
							}
							for (int j = 0; j < list_noraml_mission_id.Count; j++)
							{
								SaveDataManager.MissionData.AddNormalMission(list_noraml_mission_id[j]);
							}
							for (int k = 0; k < list_daily_mission_id.Count; k++)
							{
								SaveDataManager.MissionData.AddDailyMission(list_daily_mission_id[k]);
							}
							// Every present whose date is unrecorded is now recorded, matching the
							// ones tallied above, and the notify count is cleared.
							for (int l = 0; l < this.present_data.present.Count; l++)
							{
								if (!SaveDataManager.PresentReceive.IsCheckReceived(this.present_data.present[l].date))
								{
									SaveDataManager.PresentReceive.Add(this.present_data.present[l].date);
								}
							}
							SaveDataManager.temp_present_notify_cnt = 0;
							// Rebuilds the current tab so claimed rows disappear; the cheer tab
							// has no list to rebuild.
							switch (this.root_type)
							{
							case Layout_LegionBranch.RootType.Mission:
								this.OnClickNormalMissionTab();
								break;
							case Layout_LegionBranch.RootType.Daily:
								this.OnClickDailyMissionTab();
								break;
							case Layout_LegionBranch.RootType.Present:
								this.OnClickPresenetTab();
								break;
							}
							Singleton<SaveDataManager>.Instance.Save();
							Singleton<DialogManager>.Instance.ChainSet(false);
							// The result dialog opens after a wait of COMMON_DIALOG_SPPED rather
							// than at once.
							TaskManager.WaitAfterExec(WindowDefine.COMMON_DIALOG_SPPED, delegate
							{
								Singleton<DialogManager>.Instance.OpenCollectivelyReceive(delegate
								{
								}, list_str);
							});
						}
					}).CallSetOrb(SaveDataManager.Orb + orb);
				}
				else
				{
					// Without orbs no request is made. Gold, items, mission clears and present
					// receipts are applied and saved locally, then the result dialog opens
					// immediately.
					if (gold > 0)
					{
						SaveDataManager.Gold += gold;
						list_str.Add(StringTable.LAYOUT_LEGION_BRANCH_COLLECT_GOLD.Replace("<cnt>", gold.ToString()));
					}
					for (int i = 0; i < list_item.Count; i++)
					{
						ItemManager.Add(list_item[i]);
						list_str.Add(DatabaseManager.Item.GetItemDataAtId(list_item[i]).name);
					}
					for (int j = 0; j < list_noraml_mission_id.Count; j++)
					{
						SaveDataManager.MissionData.AddNormalMission(list_noraml_mission_id[j]);
					}
					for (int k = 0; k < list_daily_mission_id.Count; k++)
					{
						SaveDataManager.MissionData.AddDailyMission(list_daily_mission_id[k]);
					}
					for (int l = 0; l < this.present_data.present.Count; l++)
					{
						if (!SaveDataManager.PresentReceive.IsCheckReceived(this.present_data.present[l].date))
						{
							SaveDataManager.PresentReceive.Add(this.present_data.present[l].date);
						}
					}
					SaveDataManager.temp_present_notify_cnt = 0;
					Singleton<SaveDataManager>.Instance.Save();
					switch (this.root_type)
					{
					case Layout_LegionBranch.RootType.Mission:
						this.OnClickNormalMissionTab();
						break;
					case Layout_LegionBranch.RootType.Daily:
						this.OnClickDailyMissionTab();
						break;
					case Layout_LegionBranch.RootType.Present:
						this.OnClickPresenetTab();
						break;
					}
					Singleton<DialogManager>.Instance.OpenCollectivelyReceive(delegate
					{
					}, list_str);
				}
			}
		}
		else
		{
			// Shown when there was nothing to claim.
			Singleton<DialogManager>.Instance.OpenCommonMessage(DialogCommonMessage.Type.Simple_Close, StringTable.LAYOUT_LEGION_BRANCH_COLLECT_CATION, delegate
			{
			}, null, null);
		}
	}

	/// <summary>
	/// Gives the tab whose index equals the enum value the "tab_02" sprite and the rest "tab_01",
	/// greys the other labels, and shows either the list layer or the cheer layer.
	/// </summary>
	private void SetTab(Layout_LegionBranch.RootType _type)
	{
		this.root_type = _type;
		for (int i = 0; i < this.array_sp_tab.Length; i++)
		{
			this.array_sp_tab[i].spriteName = ((i != (int)this.root_type) ? "tab_01" : "tab_02");
		}
		for (int j = 0; j < this.array_label_tab.Length; j++)
		{
			this.array_label_tab[j].color = ((j != (int)this.root_type) ? ColorTable.TabDisable : Color.white);
		}
		switch (_type)
		{
		case Layout_LegionBranch.RootType.Mission:
		case Layout_LegionBranch.RootType.Daily:
		case Layout_LegionBranch.RootType.Present:
			this.obj_layout_list.SetActive(true);
			this.obj_layout_cheer.SetActive(false);
			break;
		case Layout_LegionBranch.RootType.Cheer:
			this.obj_layout_list.SetActive(false);
			this.obj_layout_cheer.SetActive(true);
			break;
		}
	}

	/// <summary>
	/// Layout values in the scroll view's local units: the first row's y, the spacing between rows,
	/// and the minimum backdrop size used when all rows fit.
	/// </summary>
	private readonly float LIST_START_Y = 358f;

	private readonly float LIST_OFFSET = 233f;

	private readonly float DUMMY_SIZE_WIDTH = 980f;

	private readonly float DUMMY_SIZE_HEIGHT = 1010f;

	/// <summary>
	/// The integer values 0 to 3 index array_sp_tab and array_label_tab, so reordering the members
	/// changes which tab button lights up.
	/// </summary>
	public enum RootType
	{
		Mission,
		Daily,
		Present,
		Cheer
	}
}
