/*
 * Shows one present entry and grants it on click. SetData must run first: it stores the id, the
 * count and the time string that OnClick uses, and fills the item label that OnClick repeats in
 * its message. Id 20000 is paid out as orbs through a server call, 20001 as gold, and any other id
 * as that many items from the item table. Each grant records the time string in
 * SaveDataManager.PresentReceive, lowers the present notification count without going below zero
 * and reopens the present tab.
 */
using UnityEngine;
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
		// 20000 and 20001 get fixed sprites from the HomeUI atlas; every other id is looked up in
		// the item table for its name, atlas and sprite.
		if (this.item_id != 20000)
		{
			if (this.item_id != 20001)
			{
				ExcelData_Item.ItemData itemDataAtId = DatabaseManager.Item.GetItemDataAtId(this.item_id);
				// The string table text carries a <num> placeholder that is replaced by the count.
				this.label_item.text = itemDataAtId.name + StringTable.LAYOUT_LEGION_BRANCH_ITEM_NUM.Replace("<num>", this.item_num.ToString());
				this.sp_achieve.atlas = AtlasManager.GetAtlas(itemDataAtId.atlas);
				this.sp_achieve.spriteName = itemDataAtId.sprite;
				// SetRect sets position as well as size, so the local position is saved and put
				// back and only the size changes: 90 by 90 here, 50 by 50 for the two currency
				// icons.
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
		// Built from the label text that SetData filled in, so the dialog names the same item and
		// count as the row.
		string message_dialog = this.label_item.text + StringTable.LAYOUT_LEGION_BRANCH_ITEM_GET;
		if (this.item_id == 20000)
		{
			CommonLib.Singleton<DialogManager>.Instance.ChainSet(true);
			// The server is sent the new total, current Orb plus item_num, and only on success is
			// the same amount added locally, so the stored orbs match what was sent. On failure
			// the title scene loads and the present is not recorded as received.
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
		else if (this.item_id != 20001)
		{
			// If either slot count already exceeds its maximum, nothing is granted or recorded;
			// the dialog only leads to the shop or to the item screen.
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
				// One ItemManager.Add per unit: a count of 3 adds three items, and a count of 0
				// adds none but still marks the present received.
				for (int i = 0; i < this.item_num; i++)
				{
					ItemManager.Add(itemDataAtId.id);
				}
				SaveDataManager.PresentReceive.Add(this.time);
				// Items are held by ItemManager, so Save() is what writes them into the stored
				// item string.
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
