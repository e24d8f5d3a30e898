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
		string[] array = _data.weapon.Split(new char[]
		{
			':'
		});
		int team = _data.team;
		switch (team)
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
		if (PlayerPrefs.GetInt(ColosseumSetting.DEFINE_FIRST_SET, 0) == 0)
		{
			CommonLib.Singleton<DialogManager>.Instance.OpenCommonMessage(DialogCommonMessage.Type.Simple_Close, StringTable.COLOSSEUM_FIRST_SET, delegate
			{
			}, null, null);
			return;
		}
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
public class OtherPlayer_List_Row : MonoBehaviour
{
	public UISprite sp_emblem;
	public UILabel label_name;
	public UILabel label_nickname;
	public UILabel label_level;
	public BoxCollider greetBt;
	public UILabel greetLabel;
	public UISprite greetSprite;
	private bool greetFlg;
	private string user_id;
	public GameObject[] array_obj_root_button;
	private Vector3 POS_ITEM_UNIT = new Vector3(143f, 0f, 0f);
	private Vector3 SIZE_ITEM_UNIT = new Vector3(0.9f, 0.9f, 0f);
	private ItemUnit item_unit;
	private string[] array_weapon_data;
	private int index;
	public void SetData(NiftyNetwork.ReturnData.UserData _data, Layout_Bar.RootType _type)
	{
		this.label_name.text = _data.userName;
		this.label_nickname.text = DatabaseManager.NickName.GetDataAtId(_data.nickname).name;
		this.label_level.text = StringTable.PARAM_LEVEL + _data.level;
		this.user_id = _data.userId;
		this.Geeted(_data.isGreeted);
		this.array_weapon_data = _data.weapon.Split(new char[]
		{
			':'
		});
		int team = _data.team;
		switch (team)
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
		if (this.item_unit == null)
		{
			GameObject gameObject = PrefabManager.CreateInstance(base.gameObject, PrefabManager.LIST_ITEM_UNIT);
			TransformExtension.SetLocalPosition(gameObject.transform, this.POS_ITEM_UNIT);
			TransformExtension.SetLocalScale(gameObject.transform, this.SIZE_ITEM_UNIT);
			this.item_unit = gameObject.GetComponent<ItemUnit>();
		}
		if (!string.IsNullOrEmpty(this.array_weapon_data[0]))
		{
			string[] array = this.array_weapon_data[0].Split(new char[]
			{
				'/'
			});
			Item._Data data = new Item._Data();
			data.item_id = int.Parse(array[NetworkDataDefine.WEAPON_DATA_ID]);
			data.level = int.Parse(array[NetworkDataDefine.WEAPON_DATA_LEVEL]);
			data.enchant_id = int.Parse(array[NetworkDataDefine.WEAPON_DATA_ENCHANT_ID]);
			this.item_unit.SetData(data);
		}
		else
		{
			this.item_unit.SetData(string.Empty);
		}
		for (int i = 0; i < this.array_obj_root_button.Length; i++)
		{
			this.array_obj_root_button[i].SetActive(i == (int)_type);
		}
	}
	public void SetData(NiftyNetwork.ReturnData.UserData _data, Layout_Bar.RootType _type, int _index)
	{
		this.label_name.text = _data.userName;
		this.label_nickname.text = DatabaseManager.NickName.GetDataAtId(_data.nickname).name;
		this.label_level.text = StringTable.PARAM_LEVEL + _data.level;
		this.user_id = _data.userId;
		this.index = _index;
		Debug.Log("isGreeted:" + _data.isGreeted);
		this.Geeted(_data.isGreeted);
		this.array_weapon_data = _data.weapon.Split(new char[]
		{
			':'
		});
		int team = _data.team;
		switch (team)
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
		if (this.item_unit == null)
		{
			GameObject gameObject = PrefabManager.CreateInstance(base.gameObject, PrefabManager.LIST_ITEM_UNIT);
			TransformExtension.SetLocalPosition(gameObject.transform, this.POS_ITEM_UNIT);
			TransformExtension.SetLocalScale(gameObject.transform, this.SIZE_ITEM_UNIT);
			this.item_unit = gameObject.GetComponent<ItemUnit>();
		}
		if (!string.IsNullOrEmpty(this.array_weapon_data[0]))
		{
			string[] array = this.array_weapon_data[0].Split(new char[]
			{
				'/'
			});
			Item._Data data = new Item._Data();
			data.item_id = int.Parse(array[NetworkDataDefine.WEAPON_DATA_ID]);
			data.level = int.Parse(array[NetworkDataDefine.WEAPON_DATA_LEVEL]);
			data.enchant_id = int.Parse(array[NetworkDataDefine.WEAPON_DATA_ENCHANT_ID]);
			this.item_unit.SetData(data);
		}
		else
		{
			this.item_unit.SetData(string.Empty);
		}
		for (int i = 0; i < this.array_obj_root_button.Length; i++)
		{
			this.array_obj_root_button[i].SetActive(i == (int)_type);
		}
	}
	public void OnClickApplying()
	{
		CommonLib.Singleton<DialogManager>.Instance.ChainSet(true);
		CommonLib.Singleton<DialogManager>.Instance.StartConnect(delegate(NiftyNetwork.ReturnData _data)
		{
			CommonLib.Singleton<DialogManager>.Instance.ChainSet(false);
			if (!_data.success)
			{
				CommonLib.Singleton<DialogManager>.Instance.CloseFade();
				return;
			}
			if (_data.friendData.errorMyFull)
			{
				CommonLib.Singleton<DialogManager>.Instance.OpenCommonMessage(DialogCommonMessage.Type.Simple_Close, StringTable.FRIEND_FULL_MY, delegate
				{
				}, null, null);
				return;
			}
			if (_data.friendData.errorFriendFull)
			{
				CommonLib.Singleton<DialogManager>.Instance.OpenCommonMessage(DialogCommonMessage.Type.Simple_Close, StringTable.FRIEND_FULL_OPPONENT, delegate
				{
				}, null, null);
				return;
			}
			CommonLib.Singleton<DialogManager>.Instance.OpenCommonMessage(DialogCommonMessage.Type.Simple_Close, StringTable.FRIEND_REQUEST_SEND.Replace("<name>", this.label_name.text), delegate
			{
			}, null, null);
			CommonLib.Singleton<Layout_Bar>.Instance.OnClickTabCandidate();
		}).CallFriendRequest(this.user_id);
	}
	public void OnClickGreeting()
	{
		CommonLib.Singleton<DialogManager>.Instance.ChainSet(true);
		CommonLib.Singleton<DialogManager>.Instance.StartConnect(delegate(NiftyNetwork.ReturnData _data)
		{
			CommonLib.Singleton<DialogManager>.Instance.ChainSet(false);
			if (!_data.success)
			{
				CommonLib.Singleton<DialogManager>.Instance.CloseFade();
				return;
			}
			this.Geeted(true);
			CommonLib.Singleton<Layout_Bar>.Instance.SetGreet(this.index);
			SaveDataManager.Fp += 10;
			string message = StringTable.GREET_SUCCESS.Replace("<name>", this.label_name.text);
			message = message.Replace("<price>", string.Empty + 10);
			CommonLib.Singleton<DialogManager>.Instance.OpenCommonMessage(DialogCommonMessage.Type.Simple_Close, message, delegate
			{
			}, null, null);
		}).CallGreet(this.user_id);
	}
	public void OnClickDelete()
	{
		CommonLib.Singleton<DialogManager>.Instance.OpenCommonMessage(DialogCommonMessage.Type.Confirm, StringTable.FRIEND_CANCEL_CHECK.Replace("<name>", this.label_name.text), delegate
		{
		}, delegate
		{
			CommonLib.Singleton<DialogManager>.Instance.ChainSet(true);
			CommonLib.Singleton<DialogManager>.Instance.StartConnect(delegate(NiftyNetwork.ReturnData _data)
			{
				CommonLib.Singleton<DialogManager>.Instance.ChainSet(false);
				if (!_data.success)
				{
					CommonLib.Singleton<DialogManager>.Instance.CloseFade();
					return;
				}
				CommonLib.Singleton<DialogManager>.Instance.OpenCommonMessage(DialogCommonMessage.Type.Simple_Close, StringTable.FRIEND_CANCEL.Replace("<name>", this.label_name.text), delegate
				{
				}, null, null);
				CommonLib.Singleton<Layout_Bar>.Instance.OnClickTabFriend();
			}).CallFriendCancel(this.user_id);
		}, null);
	}
	public void OnClickCancel()
	{
		CommonLib.Singleton<DialogManager>.Instance.ChainSet(true);
		CommonLib.Singleton<DialogManager>.Instance.StartConnect(delegate(NiftyNetwork.ReturnData _data)
		{
			CommonLib.Singleton<DialogManager>.Instance.ChainSet(false);
			if (!_data.success)
			{
				CommonLib.Singleton<DialogManager>.Instance.CloseFade();
				return;
			}
			CommonLib.Singleton<DialogManager>.Instance.OpenCommonMessage(DialogCommonMessage.Type.Simple_Close, StringTable.FRIEND_REQUEST_CANCEL.Replace("<name>", this.label_name.text), delegate
			{
			}, null, null);
			CommonLib.Singleton<Layout_Bar>.Instance.OnClickApplying();
		}).CallFriendRequestCancel(this.user_id);
	}
	public void OnClickApproval()
	{
		CommonLib.Singleton<DialogManager>.Instance.ChainSet(true);
		CommonLib.Singleton<DialogManager>.Instance.StartConnect(delegate(NiftyNetwork.ReturnData _data)
		{
			CommonLib.Singleton<DialogManager>.Instance.ChainSet(false);
			if (!_data.success)
			{
				CommonLib.Singleton<DialogManager>.Instance.CloseFade();
				return;
			}
			if (_data.friendData.errorMyFull)
			{
				CommonLib.Singleton<DialogManager>.Instance.OpenCommonMessage(DialogCommonMessage.Type.Simple_Close, StringTable.FRIEND_FULL_MY, delegate
				{
				}, null, null);
				return;
			}
			if (_data.friendData.errorFriendFull)
			{
				CommonLib.Singleton<DialogManager>.Instance.OpenCommonMessage(DialogCommonMessage.Type.Simple_Close, StringTable.FRIEND_FULL_OPPONENT, delegate
				{
				}, null, null);
				return;
			}
			CommonLib.Singleton<DialogManager>.Instance.OpenCommonMessage(DialogCommonMessage.Type.Simple_Close, StringTable.FRIEND_REQUEST_ACCEPT.Replace("<name>", this.label_name.text), delegate
			{
			}, null, null);
			CommonLib.Singleton<Layout_Bar>.Instance.OnClickApproval();
		}).CallFriendAccept(this.user_id);
	}
	public void OnClickDenial()
	{
		CommonLib.Singleton<DialogManager>.Instance.ChainSet(true);
		CommonLib.Singleton<DialogManager>.Instance.StartConnect(delegate(NiftyNetwork.ReturnData _data)
		{
			CommonLib.Singleton<DialogManager>.Instance.ChainSet(false);
			if (!_data.success)
			{
				CommonLib.Singleton<DialogManager>.Instance.CloseFade();
				return;
			}
			CommonLib.Singleton<DialogManager>.Instance.OpenCommonMessage(DialogCommonMessage.Type.Simple_Close, StringTable.FRIEND_REQUEST_REFUSE.Replace("<name>", this.label_name.text), delegate
			{
			}, null, null);
			CommonLib.Singleton<Layout_Bar>.Instance.OnClickApproval();
		}).CallFriendRefuse(this.user_id);
	}
	private void Geeted(bool flg)
	{
		this.greetFlg = flg;
		if (this.greetFlg)
		{
			this.greetBt.enabled = false;
			this.greetLabel.color = new Color(0.5f, 0.5f, 0.5f);
			this.greetSprite.color = new Color(0.5f, 0.5f, 0.5f);
		}
		else
		{
			this.greetBt.enabled = true;
			this.greetLabel.color = new Color(1f, 1f, 1f);
			this.greetSprite.color = new Color(1f, 1f, 1f);
		}
	}
}
public class Present_Row : MonoBehaviour
{
	public UILabel label_title;
	public UILabel label_item;
	public UILabel label_date;
	public UISprite sp_achieve;
	public UIWidget widget_button;
	public UILabel label_button_text;
	private int item_id;
	private int item_num;
	private string time;
	private UIRect rect;
	private Vector3 tmp_pos;
	public void SetData(string _title, int _id, int _num, string _time)
	{
		this.label_title.text = _title;
		this.item_id = _id;
		this.item_num = _num;
		this.time = _time;
		this.label_date.text = _time;
		int num = this.item_id;
		if (num != 20000)
		{
			if (num != 20001)
			{
				ExcelData_Item.ItemData itemDataAtId = DatabaseManager.Item.GetItemDataAtId(this.item_id);
				this.label_item.text = itemDataAtId.name + StringTable.LAYOUT_LEGION_BRANCH_ITEM_NUM.Replace("<num>", this.item_num.ToString());
				this.sp_achieve.atlas = AtlasManager.GetAtlas(itemDataAtId.atlas);
				this.sp_achieve.spriteName = itemDataAtId.sprite;
				this.rect = this.sp_achieve.GetComponent<UIRect>();
				this.tmp_pos = this.rect.transform.localPosition;
				this.rect.SetRect(0f, 0f, 90f, 90f);
				this.rect.transform.localPosition = this.tmp_pos;
			}
			else
			{
				this.label_item.text = this.item_num.ToString() + StringTable.DIALOG_BUY_ITEM_JW;
				this.sp_achieve.atlas = AtlasManager.GetAtlas("HomeUI");
				this.sp_achieve.spriteName = "dp_coin";
				this.rect = this.sp_achieve.GetComponent<UIRect>();
				this.tmp_pos = this.rect.transform.localPosition;
				this.rect.SetRect(0f, 0f, 50f, 50f);
				this.rect.transform.localPosition = this.tmp_pos;
			}
		}
		else
		{
			this.label_item.text = this.item_num.ToString() + StringTable.DIALOG_BUY_ITEM_DP;
			this.sp_achieve.atlas = AtlasManager.GetAtlas("HomeUI");
			this.sp_achieve.spriteName = "Jewel";
			this.rect = this.sp_achieve.GetComponent<UIRect>();
			this.tmp_pos = this.rect.transform.localPosition;
			this.rect.SetRect(0f, 0f, 50f, 50f);
			this.rect.transform.localPosition = this.tmp_pos;
		}
	}
	public void OnClick()
	{
		string message_dialog = this.label_item.text + StringTable.LAYOUT_LEGION_BRANCH_ITEM_GET;
		int num = this.item_id;
		if (num == 20000)
		{
			CommonLib.Singleton<DialogManager>.Instance.ChainSet(true);
			CommonLib.Singleton<DialogManager>.Instance.StartConnect(delegate(NiftyNetwork.ReturnData _data)
			{
				if (!_data.success)
				{
					CommonLib.Singleton<Layout_Etc>.Instance.LoadTitleScene();
				}
				else
				{
					SaveDataManager.PresentReceive.Add(this.time);
					SaveDataManager.Orb += this.item_num;
					CommonLib.Singleton<Layout_LegionBranch>.Instance.OnClickPresenetTab();
					if (SaveDataManager.temp_present_notify_cnt > 0)
					{
						SaveDataManager.temp_present_notify_cnt--;
					}
					CommonLib.Singleton<DialogManager>.Instance.ChainSet(false);
					CommonLib.Singleton<DialogManager>.Instance.OpenCommonMessage(DialogCommonMessage.Type.Simple_Close, message_dialog, delegate
					{
					}, null, null);
				}
			}).CallSetOrb(SaveDataManager.Orb + this.item_num);
		}
		else if (num != 20001)
		{
			if (SaveDataManager.ItemEquipSlotCurrent > SaveDataManager.ItemEquipSlotMax)
			{
				CommonLib.Singleton<DialogManager>.Instance.OpenCommonMessage(DialogCommonMessage.Type.Slot_Select, StringTable.SHOTAGE_ITEM_EQUIP_SLOT, delegate
				{
				}, delegate
				{
					CommonLib.Singleton<Scene_Home>.Instance.OnClickShop();
				}, delegate
				{
					CommonLib.Singleton<Scene_Home>.Instance.OnClickItem();
				});
			}
			else if (SaveDataManager.ItemConsumeSlotCurrent > SaveDataManager.ItemConsumeSlotMax)
			{
				CommonLib.Singleton<DialogManager>.Instance.OpenCommonMessage(DialogCommonMessage.Type.Slot_Select, StringTable.SHOTAGE_ITEM_CONSUME_SLOT, delegate
				{
				}, delegate
				{
					CommonLib.Singleton<Scene_Home>.Instance.OnClickShop();
				}, delegate
				{
					CommonLib.Singleton<Scene_Home>.Instance.OnClickItem();
				});
			}
			else
			{
				ExcelData_Item.ItemData itemDataAtId = DatabaseManager.Item.GetItemDataAtId(this.item_id);
				for (int i = 0; i < this.item_num; i++)
				{
					ItemManager.Add(itemDataAtId.id);
				}
				SaveDataManager.PresentReceive.Add(this.time);
				CommonLib.Singleton<SaveDataManager>.Instance.Save();
				if (SaveDataManager.temp_present_notify_cnt > 0)
				{
					SaveDataManager.temp_present_notify_cnt--;
				}
				CommonLib.Singleton<DialogManager>.Instance.OpenCommonMessage(DialogCommonMessage.Type.Simple_Close, message_dialog, delegate
				{
					CommonLib.Singleton<Layout_LegionBranch>.Instance.OnClickPresenetTab();
				}, null, null);
			}
		}
		else
		{
			SaveDataManager.PresentReceive.Add(this.time);
			SaveDataManager.Gold += this.item_num;
			if (SaveDataManager.temp_present_notify_cnt > 0)
			{
				SaveDataManager.temp_present_notify_cnt--;
			}
			CommonLib.Singleton<DialogManager>.Instance.OpenCommonMessage(DialogCommonMessage.Type.Simple_Close, message_dialog, delegate
			{
				CommonLib.Singleton<Layout_LegionBranch>.Instance.OnClickPresenetTab();
			}, null, null);
		}
	}
}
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
		this.sp_clear.enabled = (CommonLib.Singleton<SaveDataManager>.Instance.GetCurrentAreaIdx(_list.list_name) >= _list.list_dungeon_area_data.Count);
		this.sp_new.enabled = (CommonLib.Singleton<SaveDataManager>.Instance.GetCurrentAreaIdx(_list.list_name) <= 0);
		this.label_star.text = string.Empty;
		if (_is_event)
		{
			for (int i = 0; i < ExcelData_DungeonArea.TypeToDifficulty[(int)_list.list_dungeon_area_data[0].type]; i++)
			{
				this.label_star.text += "★";
			}
		}
		else
		{
			int num = 1;
			if (_id >= this.AREA_UNIT_NUM)
			{
				num += _id / this.AREA_UNIT_NUM;
			}
			for (int j = 0; j < num; j++)
			{
				this.label_star.text += "★";
			}
		}
		ExcelData_DungeonArea.DungeonAreaData dungeonAreaData = _list.list_dungeon_area_data[_list.list_dungeon_area_data.Count - 1];
		int num2 = dungeonAreaData.list_enemy.Count - 1;
		int id = dungeonAreaData.list_enemy[num2].id;
		ExcelData_Enemy.EnemyData enemyDataAtId = DatabaseManager.Enemy.GetEnemyDataAtId(id);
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
