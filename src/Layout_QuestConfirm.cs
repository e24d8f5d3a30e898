/*
 * Fills the quest confirmation panel by copying text and sprite names from dungeon and area list
 * rows that are already filled, then from the friend row. The terms label is the one value not
 * copied from a row: it is chosen from the area data type. The panel's motion starts only when one
 * of the friend setters runs, so the dungeon and area data should be set before that call.
 */
using UnityEngine;
using System;
using CommonLib.BusForms;

public class Layout_QuestConfirm : CommonLib.Singleton<Layout_QuestConfirm>
{
	public UILabel label_dungeon;
	public UISprite sp_icon;
	public UILabel label_star;
	public UISprite sp_element;

	public UILabel label_area;
	public UILabel label_stamina;
	public UILabel label_floor;
	public UILabel label_terms;

	public Quest_Friend_Row friend_row;

	[SerializeField]
	private MotionTweenManager motionTweenManager;

	public void SetDungeonData (Quest_Dungeon_Row _row)
	{
		// The values come from the row's widgets rather than the underlying data, so the row must
		// already show its dungeon.
		label_dungeon.text = _row.label_dungeon.text;
		sp_icon.spriteName = _row.sp_icon.spriteName;
		label_star.text = _row.label_star.text;
		sp_element.spriteName = _row.sp_element.spriteName;
	}

	public void SetAreaData (Quest_Area_Row _row, ExcelData_DungeonArea.DungeonAreaData _data)
	{
		label_area.text = _row.label_area.text;
		label_stamina.text = _row.label_stamina.text;
		label_floor.text = _row.label_floor.text;
		// All six fixed-weapon types share one terms text, and any type not listed here falls back
		// to the no-terms text.
		switch (_data.type) {
		case ExcelData_DungeonArea.Type.SEARCH:
			label_terms.text = StringTable.LAYOUT_QUEST_DUNGEON_TERMS_SEARCH;
			break;
		case ExcelData_DungeonArea.Type.FIX_WEPON_SWORD:
		case ExcelData_DungeonArea.Type.FIX_WEPON_LARGESWORD:
		case ExcelData_DungeonArea.Type.FIX_WEPON_DAGGER:
		case ExcelData_DungeonArea.Type.FIX_WEPON_SPEAR:
		case ExcelData_DungeonArea.Type.FIX_WEPON_AX:
		case ExcelData_DungeonArea.Type.FIX_WEPON_MAGIC:
			label_terms.text = StringTable.LAYOUT_QUEST_DUNGEON_TERMS_FIX_WEPON;
			break;
		case ExcelData_DungeonArea.Type.BOSS:
			label_terms.text = StringTable.LAYOUT_QUEST_DUNGEON_TERMS_BOSS;
			break;
		case ExcelData_DungeonArea.Type.WEEK_ORE:
			label_terms.text = StringTable.LAYOUT_QUEST_DUNGEON_TERMS_WEEK_ORE;
			break;
		case ExcelData_DungeonArea.Type.WEEK_GOLD:
			label_terms.text = StringTable.LAYOUT_QUEST_DUNGEON_TERMS_WEEK_GOLD;
			break;
		case ExcelData_DungeonArea.Type.EXPERIENCE:
			label_terms.text = StringTable.LAYOUT_QUEST_DUNGEON_TERMS_EXPERIENCE;
			break;
		case ExcelData_DungeonArea.Type.REINBOW_ORE:
			label_terms.text = StringTable.LAYOUT_QUEST_DUNGEON_TERMS_REINBOW_ORE;
			break;
		case ExcelData_DungeonArea.Type.ORE:
			label_terms.text = StringTable.LAYOUT_QUEST_DUNGEON_TERMS_ORE;
			break;
		default:
			label_terms.text = StringTable.LAYOUT_QUEST_DUNGEON_TERMS_NONE;
			break;
		}
	}

	public void SetFriendData (NiftyNetwork.ReturnData.UserData _data)
	{
		friend_row.SetData (_data);
		motionTweenManager.StartMotion ();
	}

	public void SetFriendData ()
	{
		// With no friend chosen, the name label gets the no-friend text, and the rest is filled by
		// the row's parameterless SetData.
		friend_row.label_name.text = StringTable.LAYOUT_QUEST_NO_FRIED;
		friend_row.SetData ();
		motionTweenManager.StartMotion ();
	}

}
