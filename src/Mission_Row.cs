/*
 * Fills one mission row. It reads the mission by id, takes progress and clear state from the daily
 * or the normal records depending on the type, and picks the reward text and icon. Clear marks a
 * received reward. Achieve shows when progress has reached the target but the reward is not yet
 * received.
 */
using UnityEngine;

/// <summary>
/// ミッション一覧の1行 (Layout_LegionBranch.prefab_mission)。題名・達成度・報酬を表示する。
/// 受け取りは Layout_LegionBranch の一括受け取り
/// </summary>
public class Mission_Row : MonoBehaviour
{
	private const int ID_ORB = 20000;
	private const int ID_GOLD = 20001;

	public UILabel label_title;
	public UILabel label_item;
	public UILabel label_percent;
	public UISprite sp_achieve;
	public GameObject obj_achieve;		// 達成 (受け取り待ち)
	public GameObject obj_clear;		// 受け取り済み

	public void SetData(int _id, Layout_LegionBranch.RootType _type)
	{
		ExcelData_Mission.MissionData data = DatabaseManager.Misson.GetDataAtId(_id);
		Layout_LegionBranch layout = CommonLib.Singleton<Layout_LegionBranch>.Instance;
		bool is_daily = _type == Layout_LegionBranch.RootType.Daily;

		// 進み具合 (ダンジョン踏破は 0/1)
		int num = data.achieve_num;
		int current;
		bool is_clear;
		if (is_daily)
		{
			current = layout.GetCurrentNumDailyMission(data);
			is_clear = SaveDataManager.MissionData.IsDailyMissionClear(_id);
		}
		else
		{
			current = layout.GetCurrentNumNormalMission(data);
			is_clear = SaveDataManager.MissionData.IsNormalMissionClear(_id);
			// Normal dungeon-clear missions count as one step, so the target becomes 1 whatever
			// achieve_num holds.
			if (data.achieve_type == ExcelData_Mission.AchieveType.DUNGEON_CLEAR)
			{
				num = 1;
			}
		}

		label_title.text = data.title;
		// Fills the <current> and <num> placeholders, e.g. 3 and 5 for three of five.
		label_percent.text = StringTable.LAYOUT_LEGION_BRANCH_PERCENT.Replace("<current>", current.ToString()).Replace("<num>", num.ToString());
		obj_clear.SetActive(is_clear);
		// A cleared row never shows achieve; e.g. current 5, num 5 and not cleared shows achieve.
		obj_achieve.SetActive(!is_clear && current >= num);

		// 報酬
		switch (data.item_id)
		{
			case ID_ORB:
				label_item.text = data.item_num + StringTable.DIALOG_BUY_ITEM_DP;
				sp_achieve.atlas = AtlasManager.GetAtlas("HomeUI");
				sp_achieve.spriteName = "Jewel";
				break;
			case ID_GOLD:
				label_item.text = data.item_num + StringTable.DIALOG_BUY_ITEM_JW;
				sp_achieve.atlas = AtlasManager.GetAtlas("HomeUI");
				sp_achieve.spriteName = "dp_coin";
				break;
			default:
				ExcelData_Item.ItemData item = DatabaseManager.Item.GetItemDataAtId(data.item_id);
				label_item.text = item.name + StringTable.LAYOUT_LEGION_BRANCH_ITEM_NUM.Replace("<num>", data.item_num.ToString());
				sp_achieve.atlas = AtlasManager.GetAtlas(item.atlas);
				sp_achieve.spriteName = item.sprite;
				break;
		}
	}
}
