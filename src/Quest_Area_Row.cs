/*
 * Fills one area row of a dungeon from its area list and reports taps through act_click with the
 * row's index and the row itself.
 */
using System;
using CommonLib;
public class Quest_Area_Row : BaseTask
{
	public UILabel label_area;
	public UILabel label_stamina;
	public UILabel label_floor;
	public UISprite sp_new;
	public UISprite sp_boss;
	public UISprite sp_clear;
	public UISprite sp_back;
	public Action<int, Quest_Area_Row> act_click;
	private int id;
	public void SetData(ExcelData_DungeonArea.DungeonAreaList _data_list, int _id, bool _is_clear, bool _is_event)
	{
		this.id = _id;
		this.label_area.text = _data_list.list_dungeon_area_data[this.id].name;
		this.label_stamina.text = StringTable.LAYOUT_QUEST_AREA_STAMINA + _data_list.list_dungeon_area_data[this.id].stamina.ToString();
		this.label_floor.text = StringTable.LAYOUT_QUEST_AREA_FLOOR + _data_list.list_dungeon_area_data[this.id].floor.ToString();
		// The last area of the list is the boss area and never shows the new mark. Other areas
		// show it when saved progress equals this index; with progress 2, area 2 is the next one
		// and is marked.
		if (this.id == _data_list.list_dungeon_area_data.Count - 1)
		{
			this.sp_boss.enabled = true;
			this.sp_new.enabled = false;
		}
		else
		{
			this.sp_boss.enabled = false;
			this.sp_new.enabled = (CommonLib.Singleton<SaveDataManager>.Instance.GetCurrentAreaIdx(_data_list.list_name) == _id);
		}
		this.sp_clear.enabled = _is_clear;
	}
	public void OnClickSelf()
	{
		if (this.act_click != null)
		{
			this.act_click(this.id, this);
		}
	}
}
