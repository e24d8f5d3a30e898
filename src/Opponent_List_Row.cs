/*
 * Colosseum opponent row. SetData keeps the user data and shows name, nickname, level, team emblem
 * and a medal chosen from the win count. OnClickVersus writes the rival's data to PlayerPrefs,
 * then calls act_click, which the owner of the row sets.
 */
using System;
using UnityEngine;
using CommonLib;
public class Opponent_List_Row : MonoBehaviour
{
	public UISprite sp_emblem;
	public UISprite sp_medal;
	public UILabel label_name;
	public UILabel label_nickname;
	public UILabel label_level;
	private NiftyNetwork.ReturnData.UserData workData;
	public Action<Opponent_List_Row> act_click;
	public void SetData(NiftyNetwork.ReturnData.UserData _data)
	{
		this.workData = _data;
		this.label_name.text = _data.userName;
		this.label_nickname.text = DatabaseManager.NickName.GetDataAtId(_data.nickname).name;
		this.label_level.text = StringTable.PARAM_LEVEL + _data.level;
		string[] array = _data.weapon.Split(':');
		// Teams 0 to 5 map to emblems 01 to 06; other values leave the sprite unchanged.
		switch (_data.team)
		{
		case 0:
			this.sp_emblem.spriteName = "corps_symbol_01";
			break;
		case 1:
			this.sp_emblem.spriteName = "corps_symbol_02";
			break;
		case 2:
			this.sp_emblem.spriteName = "corps_symbol_03";
			break;
		case 3:
			this.sp_emblem.spriteName = "corps_symbol_04";
			break;
		case 4:
			this.sp_emblem.spriteName = "corps_symbol_05";
			break;
		case 5:
			this.sp_emblem.spriteName = "corps_symbol_06";
			break;
		}
		// Thresholds are strict: e.g. 101 wins gives medal_4, exactly 100 gives medal_3, and 10 or
		// fewer gives medal_1.
		if (_data.colosseumWin > 1000)
		{
			this.sp_medal.spriteName = "medal_10";
		}
		else if (_data.colosseumWin > 800)
		{
			this.sp_medal.spriteName = "medal_9";
		}
		else if (_data.colosseumWin > 600)
		{
			this.sp_medal.spriteName = "medal_8";
		}
		else if (_data.colosseumWin > 400)
		{
			this.sp_medal.spriteName = "medal_7";
		}
		else if (_data.colosseumWin > 300)
		{
			this.sp_medal.spriteName = "medal_6";
		}
		else if (_data.colosseumWin > 200)
		{
			this.sp_medal.spriteName = "medal_5";
		}
		else if (_data.colosseumWin > 100)
		{
			this.sp_medal.spriteName = "medal_4";
		}
		else if (_data.colosseumWin > 30)
		{
			this.sp_medal.spriteName = "medal_3";
		}
		else if (_data.colosseumWin > 10)
		{
			this.sp_medal.spriteName = "medal_2";
		}
		else
		{
			this.sp_medal.spriteName = "medal_1";
		}
	}
	public void OnClickVersus()
	{
		// Until the colosseum setting flag is stored, a message is shown and no rival data is
		// written.
		if (PlayerPrefs.GetInt(ColosseumSetting.DEFINE_FIRST_SET, 0) == 0)
		{
			CommonLib.Singleton<DialogManager>.Instance.OpenCommonMessage(DialogCommonMessage.Type.Simple_Close, StringTable.COLOSSEUM_FIRST_SET, delegate
			{
			}, null, null);
			return;
		}
		// Every rival field goes to PlayerPrefs under ColosseumBattle's keys before act_click
		// runs.
		PlayerPrefs.SetString(ColosseumBattle.DEFINE_COLOSSEUM_RIVAL_USER_ID, this.workData.userId);
		PlayerPrefs.SetString(ColosseumBattle.DEFINE_COLOSSEUM_RIVAL_USER_NAME, this.workData.userName);
		PlayerPrefs.SetInt(ColosseumBattle.DEFINE_COLOSSEUM_RIVAL_NICK_NAME, this.workData.nickname);
		PlayerPrefs.SetInt(ColosseumBattle.DEFINE_COLOSSEUM_RIVAL_TEAM, this.workData.team);
		PlayerPrefs.SetInt(ColosseumBattle.DEFINE_COLOSSEUM_RIVAL_WIN, this.workData.colosseumWin);
		PlayerPrefs.SetInt(ColosseumBattle.DEFINE_COLOSSEUM_RIVAL_LOSE, this.workData.colosseumLose);
		PlayerPrefs.SetString(ColosseumBattle.DEFINE_COLOSSEUM_RIVAL_DATA, this.workData.colosseumData);
		PlayerPrefs.SetInt(ColosseumBattle.DEFINE_COLOSSEUM_RIVAL_POWER, this.workData.power);
		if (this.act_click != null)
		{
			this.act_click(this);
		}
	}
}
