/*
 * Fills one dungeon row from that dungeon's area list. The icon comes from the last area's model
 * type, the clear and new marks from saved progress, the stars from difficulty, and the element
 * mark from the last enemy of the last area. Taps are reported through act_click with the row
 * index and the row itself.
 */
using System;
using CommonLib;
public class Quest_Dungeon_Row : BaseTask
{
	public UILabel label_dungeon;
	public UISprite sp_icon;
	public UISprite sp_clear;
	public UISprite sp_new;
	public UISprite sp_back;
	public UILabel label_star;
	public UISprite sp_element;
	public Action<int, Quest_Dungeon_Row> act_click;
	private readonly int AREA_UNIT_NUM = 6;
	private int id;
	public void SetData(int _id, ExcelData_DungeonArea.DungeonAreaList _list, bool _is_event)
	{
		this.id = _id;
		this.label_dungeon.text = _list.list_name;
		// A model type without a case keeps the sprite name the icon already had.
		switch (_list.list_dungeon_area_data[_list.list_dungeon_area_data.Count - 1].model_type)
		{
		case ExcelData_DungeonArea.ModelType.CAVE:
			this.sp_icon.spriteName = "quest_cave_icon";
			break;
		case ExcelData_DungeonArea.ModelType.FOREST:
			this.sp_icon.spriteName = "quest_forest_icon";
			break;
		case ExcelData_DungeonArea.ModelType.TEMPLE:
			this.sp_icon.spriteName = "quest_temple_icon";
			break;
		case ExcelData_DungeonArea.ModelType.DESERT:
			this.sp_icon.spriteName = "quest_desert_icon";
			break;
		case ExcelData_DungeonArea.ModelType.REMAINS:
			this.sp_icon.spriteName = "quest_ruins_icon";
			break;
		case ExcelData_DungeonArea.ModelType.TOWER:
			this.sp_icon.spriteName = "quest_tower_icon";
			break;
		case ExcelData_DungeonArea.ModelType.RIVER:
			this.sp_icon.spriteName = "quest_lake_icon";
			break;
		}
		// Progress counts cleared areas, so it reaches the area count once every area is cleared;
		// zero means none has been cleared yet.
		this.sp_clear.enabled = (CommonLib.Singleton<SaveDataManager>.Instance.GetCurrentAreaIdx(_list.list_name) >= _list.list_dungeon_area_data.Count);
		this.sp_new.enabled = (CommonLib.Singleton<SaveDataManager>.Instance.GetCurrentAreaIdx(_list.list_name) <= 0);
		this.label_star.text = string.Empty;
		if (_is_event)
		{
			// Event dungeons take their star count from TypeToDifficulty, indexed by the type of
			// the first area.
			for (int i = 0; i < ExcelData_DungeonArea.TypeToDifficulty[(int)_list.list_dungeon_area_data[0].type]; i++)
			{
				this.label_star.text += "★";
			}
		}
		else
		{
			// Normal dungeons gain one star per six rows: ids 0 to 5 get one star and 6 to 11 get
			// two; for id 13 the count is 1 + 13 / 6 = 3.
			int star_cnt = 1;
			if (_id >= this.AREA_UNIT_NUM)
			{
				star_cnt += _id / this.AREA_UNIT_NUM;
			}
			for (int j = 0; j < star_cnt; j++)
			{
				this.label_star.text += "★";
			}
		}
		ExcelData_DungeonArea.DungeonAreaData dungeonAreaData = _list.list_dungeon_area_data[_list.list_dungeon_area_data.Count - 1];
		// The last enemy listed in the last area decides the element, so that enemy list must not
		// be empty or index -1 throws.
		int last_idx = dungeonAreaData.list_enemy.Count - 1;
		int enemy_id = dungeonAreaData.list_enemy[last_idx].id;
		ExcelData_Enemy.EnemyData enemyDataAtId = DatabaseManager.Enemy.GetEnemyDataAtId(enemy_id);
		switch (enemyDataAtId.element)
		{
		case ExcelData_Enemy.Element.NORMAL:
			this.sp_element.spriteName = "_dummy";
			break;
		case ExcelData_Enemy.Element.FIRE:
			this.sp_element.spriteName = "enemy_attribute_fire";
			break;
		case ExcelData_Enemy.Element.WATER:
			this.sp_element.spriteName = "enemy_attribute_water";
			break;
		case ExcelData_Enemy.Element.WIND:
			this.sp_element.spriteName = "enemy_attribute_wind";
			break;
		case ExcelData_Enemy.Element.LIGHT:
			this.sp_element.spriteName = "enemy_attribute_light";
			break;
		case ExcelData_Enemy.Element.DARK:
			this.sp_element.spriteName = "enemy_attribute_darkness";
			break;
		}
	}
	public void OnClickSelf()
	{
		if (this.act_click != null)
		{
			this.act_click(this.id, this);
		}
	}
}
