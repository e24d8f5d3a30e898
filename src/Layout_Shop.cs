/*
 * Runs the shop screen. Open builds the item list once from the item database, shows it, rebinds
 * the back button and refreshes the no-ads display. Orb purchases go through SatIABManager, and
 * the new orb total is then sent through NiftyNetwork. Slot expansions send the reduced total the
 * same way. Both change local save data only when that call succeeds, and both load the title
 * scene when it fails. Stamina recovery and slot expansions each spend orbs after a confirm
 * dialog. DoInit binds each purchase button to OnClickIAB with its own index, so it has to run
 * before those buttons work.
 */
using System;
using UnityEngine;
using CommonLib.BusForms;
using SatLib;

public class Layout_Shop : CommonLib.Singleton<Layout_Shop>
{
	public enum BuyCategory
	{
		Weapon = 0,
		Equip,
		Item,
	}

	/// <summary>
	/// Orbs credited for each in-app product, by index. Button i in array_button_iab buys
	/// list_product_id[i] and adds OrbPrice[i], so index 2 grants 1500.
	/// </summary>
	public int[] OrbPrice = new int[]{ 100, 600, 1500, 4500, 7500 };

	public const int PRICE_RECOVERY_STAMINA = 100;
	public const int PRICE_ADD_EQUIP_SLOT = 100;
	public const int PRICE_ADD_ITEM_SLOT = 100;
	public const int PRICE_NO_ADS = 1000;

	public GameObject root_buy_list;
	public GameObject prefab_row;			// Shop_ItemList_Row
	public GameObject root_iab;

	public GameObject root_noads_disable;
	public GameObject root_noads_enable;
	public UILabel label_noads_limit;

	[SerializeField]
	private MotionTweenManager motionMenu;
	[SerializeField]
	private MotionTweenManager motionIab;

	/// <summary>
	/// Rows stack downward from this Y, each one LIST_ROW_OFFSET lower. The third shop row (n = 2)
	/// sits at 389 + 2 × -237 = -85.
	/// </summary>
	private const float LIST_ROW_START_Y = 389f;
	private const float LIST_ROW_OFFSET = -237f;

	public UIButton[] array_button_iab;

	/// <summary>
	/// Set on the first Open, so the rows are built only once for each instance.
	/// </summary>
	private bool is_buy_list;

	public void Open ()
	{
		// 상품 목록 (한 번만 만든다. 시트 순서가 무기, 장비, 아이템 = BuyCategory 순서)
		if (!is_buy_list) {
			is_buy_list = true;
			ExcelData_Item _db = DatabaseManager.Item;
			int n = 0;
			// Walks every sheet whose index is below CARD. Only items with add_to_shop above zero
			// get a row, and n counts only those items, so skipped items leave no gaps in the
			// list.
			for (int s = 0; s < (int)ExcelData_Item.Category.CARD; s++) {
				for (int i = 0; i < _db.GetItemCntInSheet (s); i++) {
					ExcelData_Item.ItemData _data = _db.GetItemDataAtIdx (s, i);
					if (_data.add_to_shop > 0) {
						GameObject row_obj = NGUITools.AddChild (root_buy_list, prefab_row);
						row_obj.transform.SetLocalPosition (0f, LIST_ROW_START_Y + n++ * LIST_ROW_OFFSET, 0f);
						row_obj.GetComponent<Shop_ItemList_Row> ().SetData (_data);
					}
				}
			}
		}

		root_iab.SetActive (false);
		root_buy_list.SetActive (true);

		// 애니메이션 전환
		motionMenu.StartMotion ();

		// The back button is cleared first, then set again with a callback that returns to home.
		CommonLib.Singleton<Scene_Home>.Instance.SetBackButton (false);

		CommonLib.Singleton<Window_Item>.Instance.Close (Window_Item.Mode.HOME);

		CommonLib.Singleton<Scene_Home>.Instance.SetBackButton (true, () => {
			CommonLib.Singleton<Scene_Home>.Instance.OnClickHome ();
		});

		CheckNoAds ();

		// 튜토리얼
		if (CommonLib.Singleton<SaveDataManager>.Instance.GetTutorialData((int)Tutorial.SHOP)<=0) {
			// The navigator shows while the shop tutorial flag is zero or less. Its callback
			// stores 1, so later opens skip it.
			CommonLib.Singleton<DialogManager>.Instance.OpenNavigator(() => {
				CommonLib.Singleton<SaveDataManager>.Instance.SetTutorialData((int)Tutorial.SHOP,1);
			} ,ExcelData_Navigator.SceneType.TutorialShop);
		}
	}

	#region NO ADS
	public void CheckNoAds_Calc ()
	{
		if (string.IsNullOrEmpty (SaveDataManager.NoAdsDateTime)) {
			root_noads_disable.SetActive (true);
			root_noads_enable.SetActive (false);
			return;
		}

		// The expiry is stored as text holding a DateTime binary value. Convert.ToInt64 throws if
		// that text is not a whole number.
		DateTime disabled_date = DateTime.FromBinary (Convert.ToInt64 (SaveDataManager.NoAdsDateTime));
		DateTime now = CommonLib.Singleton<NiftyNetwork>.Instance.GetClock ();

		var d = (disabled_date - now).Days;

		if (d > 0) {
		} else if (disabled_date > now) {
		} else {
			// Past the empty-date check, this method only clears the flag on expiry. It updates no
			// widgets and does not save.
			SaveDataManager.IsNoAds = false;
		}

	}

	public void CheckNoAds ()
	{
		if (string.IsNullOrEmpty (SaveDataManager.NoAdsDateTime)) {
			root_noads_disable.SetActive (true);
			root_noads_enable.SetActive (false);
			return;
		}

		DateTime disabled_date = DateTime.FromBinary (Convert.ToInt64 (SaveDataManager.NoAdsDateTime));
		DateTime now = CommonLib.Singleton<NiftyNetwork>.Instance.GetClock ();
		Debug.Log ("now:"+now.ToShortDateString());
		// The remaining time is measured against NiftyNetwork's clock, not the device time.
		TimeSpan ts = disabled_date - now;

		if (ts.Days > 0) {
			root_noads_disable.SetActive (false);
			root_noads_enable.SetActive (true);
			// Part days are counted as a full day: 2 days 5 hours left gives Days = 2 and a label
			// of 3.
			label_noads_limit.text = StringTable.LAYOUT_ITEM_SHOP_ADS_DAYS.Replace("<day>",(ts.Days+1).ToString());
		} else if (disabled_date > now) {
			root_noads_disable.SetActive (false);
			root_noads_enable.SetActive (true);
			// With less than one full day left but the expiry still ahead, Days is 0, so the label
			// shows 1.
			label_noads_limit.text = StringTable.LAYOUT_ITEM_SHOP_ADS_DAYS.Replace("<day>","1");
		} else {
			root_noads_disable.SetActive (true);
			root_noads_enable.SetActive (false);

			// Saving only when the flag actually changes avoids a write on every shop open after
			// expiry.
			if (SaveDataManager.IsNoAds) {
				SaveDataManager.IsNoAds = false;

				CommonLib.Singleton<SaveDataManager>.Instance.Save ();
			}
		}
	}
	#endregion

	#region IAB
	public void OnClickIAB (int _idx)
	{

		// Chain mode is turned on for the whole purchase. The store-failure callback and the
		// credited success path turn it off.
		CommonLib.Singleton<DialogManager>.Instance.ChainSet (true);

		SatIABManager.Instance.PurchaseProduct (SatIABManager.Instance.list_product_id [_idx].id, delegate() {

			// Once the store confirms, the server is sent the current balance plus this product's
			// orbs. The local balance is raised only if that call succeeds. A failed call loads
			// the title scene.
			CommonLib.Singleton<DialogManager>.Instance.StartConnect (new NiftyNetwork.CallBackData (_data => {
				if (!_data.success) {
					CommonLib.Singleton<Layout_Etc>.Instance.LoadTitleScene ();
					return;
				}

				SaveDataManager.Orb += OrbPrice [_idx];

				CommonLib.Singleton<DialogManager>.Instance.ChainSet (false);

				CommonLib.Singleton<DialogManager>.Instance.OpenCommonMessage (DialogCommonMessage.Type.Simple_Close, StringTable.IAB_PURCHASE_SUCCESS.Replace ("<orb>", OrbPrice [_idx].ToString ()), () => {
					
				});

			})).CallSetOrb (SaveDataManager.Orb + OrbPrice [_idx]);
		}, () => {
			CommonLib.Singleton<DialogManager>.Instance.ChainSet (false);

			CommonLib.Singleton<DialogManager>.Instance.OpenCommonMessage (DialogCommonMessage.Type.Simple_Close, StringTable.IAB_PURCHASE_FAILURE, () => {
			});
		});

	}
	#endregion
	public void OnClickBuyCurrency ()
	{
		// For now this only shows the blocked-function message.
		CommonLib.Singleton<DialogManager>.Instance.OpenCommonMessage (DialogCommonMessage.Type.Simple_Close, StringTable.BETA_BLOCK_FUNC, () => {});
	}

	public void OnClickStamina()
	{
		// Recovery is refused while Stamina is at or above CalcCurrentStamina, or while orbs are
		// below the price. The shortage dialog's second callback leads to OnClickBuyCurrency.
		if (SaveDataManager.Stamina >= CommonLib.Singleton<PlayerManager>.Instance.CalcCurrentStamina ()) {
			CommonLib.Singleton<DialogManager>.Instance.OpenCommonMessage (DialogCommonMessage.Type.Simple_Close, StringTable.CATION_FULL_STAMINA, () => {});
		}
		else if (SaveDataManager.Orb < PRICE_RECOVERY_STAMINA) {
			CommonLib.Singleton<DialogManager>.Instance.OpenCommonMessage (DialogCommonMessage.Type.Shortage_Currency, StringTable.SHORTAGE_DP, () => {}, () => {
				OnClickBuyCurrency ();
			});
		}
		else {
			string _str = StringTable.CONFIRM_STMINA.Replace ("<price>", PRICE_RECOVERY_STAMINA.ToString ());
			CommonLib.Singleton<DialogManager>.Instance.OpenCommonMessage (DialogCommonMessage.Type.Confirm, _str, () => {}, () => {

				// Orbs are taken locally before the server call, and the callback ignores the
				// call's result.
				SaveDataManager.Orb -= PRICE_RECOVERY_STAMINA;
				CommonLib.Singleton<DialogManager>.Instance.StartConnect (new NiftyNetwork.CallBackData (_data => {})).CallSetOrb (SaveDataManager.Orb);

				// The healed amount has to be computed before Stamina is overwritten on the next
				// line, or the difference would be zero. For example, 50 and 12 reports 38.
				CommonLib.Singleton<NiftyNetwork>.Instance.StaminaHealed(CommonLib.Singleton<PlayerManager>.Instance.CalcCurrentStamina () - SaveDataManager.Stamina ,true);
				SaveDataManager.Stamina = CommonLib.Singleton<PlayerManager>.Instance.CalcCurrentStamina ();

				CommonLib.Singleton<DialogManager>.Instance.OpenCommonMessage (DialogCommonMessage.Type.Simple_Close, StringTable.RECOVERY_STAMINA, () => {});
			});
		}
	}

	public void OnClickEquipSlot()
	{
		// Expansion stops once the slot maximum reaches 300.
		if (SaveDataManager.ItemEquipSlotMax >= 300) {
			CommonLib.Singleton<DialogManager>.Instance.OpenCommonMessage (DialogCommonMessage.Type.Simple_Close, StringTable.CATION_FULL_ITEM_EQUIP_SLOT, () => {});
		}
		else if (SaveDataManager.Orb < PRICE_ADD_EQUIP_SLOT) {
			CommonLib.Singleton<DialogManager>.Instance.OpenCommonMessage (DialogCommonMessage.Type.Shortage_Currency, StringTable.SHORTAGE_DP, () => {}, () => {
				OnClickBuyCurrency ();
			});
		}
		else {
			// Fills the placeholders <price>, <current>, <after> and <addunit>. If AddUnit.Slot
			// were 5 and the maximum were 100, <after> would read 105.
			string _str = StringTable.CONFIRM_ITEM_EQUIP_SLOT.Replace ("<price>", PRICE_ADD_EQUIP_SLOT.ToString ());
			_str = _str.Replace("<current>",SaveDataManager.ItemEquipSlotMax.ToString());
			_str = _str.Replace("<after>",(SaveDataManager.ItemEquipSlotMax + SaveDataManager.AddUnit.Slot).ToString());
			_str = _str.Replace("<addunit>",((int)SaveDataManager.AddUnit.Slot).ToString());

			// Chain mode stays on from the confirm dialog until the success message or the cancel
			// callback turns it off.
			CommonLib.Singleton<DialogManager>.Instance.ChainSet(true);

			CommonLib.Singleton<DialogManager>.Instance.OpenCommonMessage (DialogCommonMessage.Type.Confirm, _str, () => {
				// NO
			}, () => {
				// YES

				CommonLib.Singleton<DialogManager>.Instance.StartConnect (new NiftyNetwork.CallBackData (_data => {
					// The server is sent the reduced balance first. The slot maximum and the orbs
					// change locally only after that call succeeds.
					if (!_data.success) {
						CommonLib.Singleton<Layout_Etc>.Instance.LoadTitleScene ();
						return;
					}

					// 확장
					SaveDataManager.ItemEquipSlotMax+=(int)SaveDataManager.AddUnit.Slot;
					SaveDataManager.Orb -= PRICE_ADD_EQUIP_SLOT;

					CommonLib.Singleton<DialogManager>.Instance.ChainSet(false);
					CommonLib.Singleton<DialogManager>.Instance.OpenCommonMessage (DialogCommonMessage.Type.Simple_Close, StringTable.EXTENSION_ITEM_EQUIP_SLOT, () => {
					});

				})).CallSetOrb (SaveDataManager.Orb - PRICE_ADD_EQUIP_SLOT);
				

			}, () => {
				// This last callback undoes ChainSet(true) and closes the fade when the player
				// backs out.
				CommonLib.Singleton<DialogManager>.Instance.ChainSet(false);
				CommonLib.Singleton<DialogManager>.Instance.CloseFade();
			});

		}
	}

	public void OnClickItemSlot()
	{
		
		// Same flow as OnClickEquipSlot, applied to the consumable slot maximum, with its own cap
		// of 300.
		if (SaveDataManager.ItemConsumeSlotMax >= 300) {
			CommonLib.Singleton<DialogManager>.Instance.OpenCommonMessage (DialogCommonMessage.Type.Simple_Close, StringTable.CATION_FULL_ITEM_CONSUME_SLOT, () => {});
		}
		else if (SaveDataManager.Orb < PRICE_ADD_ITEM_SLOT) {
			CommonLib.Singleton<DialogManager>.Instance.OpenCommonMessage (DialogCommonMessage.Type.Shortage_Currency, StringTable.SHORTAGE_DP, () => {}, () => {
				OnClickBuyCurrency ();
			});
		}
		else {
			string _str = StringTable.CONFIRM_ITEM_CONSUME_SLOT.Replace ("<price>", PRICE_ADD_ITEM_SLOT.ToString ());
			_str = _str.Replace("<current>",SaveDataManager.ItemConsumeSlotMax.ToString());
			_str = _str.Replace("<after>",(SaveDataManager.ItemConsumeSlotMax + SaveDataManager.AddUnit.Slot).ToString());
			_str = _str.Replace("<addunit>",((int)SaveDataManager.AddUnit.Slot).ToString());
			
			CommonLib.Singleton<DialogManager>.Instance.ChainSet(true);

			CommonLib.Singleton<DialogManager>.Instance.OpenCommonMessage (DialogCommonMessage.Type.Confirm, _str, () => {
			}, () => {

				CommonLib.Singleton<DialogManager>.Instance.StartConnect (new NiftyNetwork.CallBackData (_data => {
					if (!_data.success) {
						CommonLib.Singleton<Layout_Etc>.Instance.LoadTitleScene ();
						return;
					}

					// 확장
					SaveDataManager.ItemConsumeSlotMax+=(int)SaveDataManager.AddUnit.Slot;
					SaveDataManager.Orb -= PRICE_ADD_ITEM_SLOT;

					CommonLib.Singleton<DialogManager>.Instance.ChainSet(false);
					CommonLib.Singleton<DialogManager>.Instance.OpenCommonMessage (DialogCommonMessage.Type.Simple_Close, StringTable.EXTENSION_ITEM_CONSUME_SLOT, () => {
					});

				})).CallSetOrb (SaveDataManager.Orb - PRICE_ADD_ITEM_SLOT);


			}, () => {
				CommonLib.Singleton<DialogManager>.Instance.ChainSet(false);
				CommonLib.Singleton<DialogManager>.Instance.CloseFade();
			});
		}
	}

	public void OnClickAdsRemove ()
	{
		CommonLib.Singleton<DialogManager>.Instance.OpenCommonMessage (DialogCommonMessage.Type.Simple_Close, StringTable.BETA_BLOCK_FUNC, () => {});
	}

	public override void DoInit ()
	{
		// 보석 버튼 이벤트
		for (int i=0; i<array_button_iab.Length; i++) {
			// NGUI finds OnClickIAB by name, and its single int parameter is filled with i, so
			// button i buys product i. Set replaces any handlers already on the button.
			EventDelegate _ED = new EventDelegate (this, "OnClickIAB");
			EventDelegate.Parameter _temp = _ED.parameters [0];
			_temp.value = i;
			EventDelegate.Set (array_button_iab [i].onClick, _ED);
		}
	}

	public override bool DoBack ()
	{
		// 보석구입 페이지
		if (root_iab.activeSelf) {
			// Only the purchase page claims the back press, handing it to Scene_Home. Otherwise
			// false is returned and nothing is done here.
			CommonLib.Singleton<Scene_Home>.Instance.OnClickBackButton ();
			return true;
		}
		return false;
	}

}
