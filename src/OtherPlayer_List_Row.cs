/*
 * Row for another player in the Layout_Bar lists. It shows name, nickname, level, emblem and first
 * weapon, shows only the button group matching the list type, and runs the friend actions. Each
 * action wraps one server call in DialogManager.StartConnect, with ChainSet true before the call
 * and false when the reply arrives. A failed reply closes the fade; a success shows a message, and
 * most actions then make Layout_Bar reload a tab. The three-argument SetData also keeps the row
 * index, which greeting passes back to Layout_Bar.SetGreet.
 */
using UnityEngine;
public class OtherPlayer_List_Row : MonoBehaviour
{
	public UISprite sp_emblem;
	public UILabel label_name;
	public UILabel label_nickname;
	public UILabel label_level;
	/// <summary>
	/// Greet button parts, disabled and greyed by Geeted once the player is greeted.
	/// </summary>
	public BoxCollider greetBt;
	public UILabel greetLabel;
	public UISprite greetSprite;
	private bool greetFlg;
	private string user_id;
	/// <summary>
	/// One root per Layout_Bar.RootType, indexed by the enum value.
	/// </summary>
	public GameObject[] array_obj_root_button;
	/// <summary>
	/// Placement and scale of the weapon icon inside the row.
	/// </summary>
	private Vector3 POS_ITEM_UNIT = new Vector3(143f, 0f, 0f);
	private Vector3 SIZE_ITEM_UNIT = new Vector3(0.9f, 0.9f, 0f);
	/// <summary>
	/// Created on the first SetData and reused.
	/// </summary>
	private ItemUnit item_unit;
	/// <summary>
	/// Weapon string split on ':'; only the first entry is shown.
	/// </summary>
	private string[] array_weapon_data;
	private int index;
	public void SetData(NiftyNetwork.ReturnData.UserData _data, Layout_Bar.RootType _type)
	{
		this.label_name.text = _data.userName;
		this.label_nickname.text = DatabaseManager.NickName.GetDataAtId(_data.nickname).name;
		this.label_level.text = StringTable.PARAM_LEVEL + _data.level;
		this.user_id = _data.userId;
		this.Geeted(_data.isGreeted);
		this.array_weapon_data = _data.weapon.Split(':');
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
		// The icon is created once per row, so repeated SetData calls on a reused row add no more
		// icons.
		if (this.item_unit == null)
		{
			GameObject unit_obj = PrefabManager.CreateInstance(base.gameObject, PrefabManager.LIST_ITEM_UNIT);
			unit_obj.transform.SetLocalPosition(this.POS_ITEM_UNIT);
			unit_obj.transform.SetLocalScale(this.SIZE_ITEM_UNIT);
			this.item_unit = unit_obj.GetComponent<ItemUnit>();
		}
		// The first entry holds '/'-separated fields read at the NetworkDataDefine indexes; an
		// empty entry clears the icon.
		if (!string.IsNullOrEmpty(this.array_weapon_data[0]))
		{
			string[] array = this.array_weapon_data[0].Split('/');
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
		// Only the root whose index equals the type value is shown; e.g. value 1 shows root 1 and
		// hides the rest.
		for (int i = 0; i < this.array_obj_root_button.Length; i++)
		{
			this.array_obj_root_button[i].SetActive(i == (int)_type);
		}
	}
	/// <summary>
	/// Same as the two-argument SetData, plus the index kept for greeting.
	/// </summary>
	public void SetData(NiftyNetwork.ReturnData.UserData _data, Layout_Bar.RootType _type, int _index)
	{
		this.label_name.text = _data.userName;
		this.label_nickname.text = DatabaseManager.NickName.GetDataAtId(_data.nickname).name;
		this.label_level.text = StringTable.PARAM_LEVEL + _data.level;
		this.user_id = _data.userId;
		this.index = _index;
		Debug.Log("isGreeted:" + _data.isGreeted);
		this.Geeted(_data.isGreeted);
		this.array_weapon_data = _data.weapon.Split(':');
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
		if (this.item_unit == null)
		{
			GameObject unit_obj = PrefabManager.CreateInstance(base.gameObject, PrefabManager.LIST_ITEM_UNIT);
			unit_obj.transform.SetLocalPosition(this.POS_ITEM_UNIT);
			unit_obj.transform.SetLocalScale(this.SIZE_ITEM_UNIT);
			this.item_unit = unit_obj.GetComponent<ItemUnit>();
		}
		if (!string.IsNullOrEmpty(this.array_weapon_data[0]))
		{
			string[] array = this.array_weapon_data[0].Split('/');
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
		// ChainSet is true before the request and back to false as soon as any reply arrives.
		CommonLib.Singleton<DialogManager>.Instance.ChainSet(true);
		CommonLib.Singleton<DialogManager>.Instance.StartConnect(delegate(NiftyNetwork.ReturnData _data)
		{
			CommonLib.Singleton<DialogManager>.Instance.ChainSet(false);
			if (!_data.success)
			{
				CommonLib.Singleton<DialogManager>.Instance.CloseFade();
				return;
			}
			// A full list on either side shows its own message and stops; only a clean success
			// confirms the request and reloads the candidate tab.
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
		// Same connect pattern as the friend request.
		CommonLib.Singleton<DialogManager>.Instance.StartConnect(delegate(NiftyNetwork.ReturnData _data)
		{
			CommonLib.Singleton<DialogManager>.Instance.ChainSet(false);
			if (!_data.success)
			{
				CommonLib.Singleton<DialogManager>.Instance.CloseFade();
				return;
			}
			// On success the button is disabled at once, Layout_Bar is told which index was
			// greeted, and 10 friend points are added locally; the same 10 is put into the
			// message.
			this.Geeted(true);
			CommonLib.Singleton<Layout_Bar>.Instance.SetGreet(this.index);
			SaveDataManager.Fp += 10;
			string message = StringTable.GREET_SUCCESS.Replace("<name>", this.label_name.text);
			// Concatenating with an empty string turns 10 into "10".
			message = message.Replace("<price>", string.Empty + 10);
			CommonLib.Singleton<DialogManager>.Instance.OpenCommonMessage(DialogCommonMessage.Type.Simple_Close, message, delegate
			{
			}, null, null);
		}).CallGreet(this.user_id);
	}
	public void OnClickDelete()
	{
		// Removal asks first, and the request runs only from the dialog's second callback; a
		// success reloads the friend tab.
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
			// Success reloads the applying list.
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
			// Accepting checks both full-list errors before the success message.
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
			// Accepting and refusing both reload the approval list.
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
		// Greeted rows get a disabled collider and a grey label and sprite; otherwise both are
		// white and the collider is enabled.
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
