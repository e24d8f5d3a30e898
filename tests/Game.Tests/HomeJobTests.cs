/*
 * Plays the home screen's jobs as a returning player: the gacha, the shop, the stamina refill,
 * presents and missions, selling, strengthening, item detail and the nickname. Each job is driven
 * through a Play.Do tap script. Each test first sets the currency or slot limit it needs on
 * SaveDataManager, then checks the saved values and the text shown by Play.Screen. Confirm taps
 * follow the tap that raises their dialog, so each script's order follows the dialogs the game
 * opens. Refusal tests match the first line of the StringTable message and check that nothing was
 * spent or taken.
 */
using System.Linq;
using Xunit;

// The home's other jobs, played from the home as a returning player.
public class HomeJobTests
{
	/// <summary>
	/// The three backs after arriving close what is shown over the home, so every test starts its
	/// taps from the bare home.
	/// </summary>
	static void Home(string name)
	{
		Play.AtHome(name);
		Play.Do("back", "back", "back");
	}

	[Fact]
	public void AFriendGachaDrawSpendsFpAndAddsTheItem()
	{
		Home("ベイリン");
		SaveDataManager.Fp = 500;
		int items = ItemManager.GetAllItemData().Count;
		// A friend single draw costs 100 FP, turning 500 into 400; the waits and the Layout_Gacha
		// taps step through the draw's presentation until the item is counted.
		Play.Do("tap Scene_Home.OnClickGacha", "tap Layout_Gacha.OnClickFriendSingle", "tap DialogCommonMessage.OnClickPositive", "wait 3",
			"tap Layout_Gacha.OnClick", "wait 1", "tap Layout_Gacha.OnClick");
		Assert.Equal(400, SaveDataManager.Fp);
		Assert.Equal(items + 1, ItemManager.GetAllItemData().Count);
		Assert.Empty(UnityEngine.EngineHost.Errors);
	}

	[Fact]
	public void TenDrawsShowEachItemInTurnThenTheListThenTheMenu()
	{
		Home("ガウェイン");
		SaveDataManager.Fp = 1000;
		SaveDataManager.Orb = 3000;
		var gacha = Layout_Gacha.Instance;
		Play.Do("tap Scene_Home.OnClickGacha");
		// Both ten-draws run in turn on the same layout; each must add ten items whose names show
		// in label_equip one per tap, in the order they were added.
		foreach (var draw in new[] { "OnClickFriendMulti", "OnClickCurrencyMulti" })
		{
			int before = ItemManager.GetAllItemData().Count;
			Play.Do("tap Layout_Gacha." + draw, "tap DialogCommonMessage.OnClickPositive", "wait 3", "tap Layout_Gacha.OnClick");
			var shown = new System.Collections.Generic.List<string>();
			for (int i = 0; i < 10; i++)
			{
				Play.Do("wait 1");
				shown.Add(gacha.label_equip.text);
				Play.Do("tap Layout_Gacha.OnClick");
			}
			// Skip(before) keeps only the ten items this draw added, in the order they were added.
			Assert.Equal(ItemManager.GetAllItemData().Skip(before).Select(d => d.ItemData.name), shown);
			Assert.True(gacha.array_obj_root[(int)Layout_Gacha.Root.ITEM_LIST].activeSelf);
			Play.Do("tap Layout_Gacha.OnClickItemListClose");
			Assert.True(gacha.root_menu.activeSelf && gacha.array_obj_root[(int)Layout_Gacha.Root.FRIEND].activeSelf);
		}
		// FP 1000 and orb 3000 are set so that the two ten-draws together spend exactly all of it;
		// any amount left over fails this sum.
		Assert.Equal(0, SaveDataManager.Fp + SaveDataManager.Orb);
		Assert.Empty(UnityEngine.EngineHost.Errors);
	}

	[Fact]
	public void ShortFpRefusesTheDraw()
	{
		Home("ベイラン");
		SaveDataManager.Fp = 50;
		Play.Do("tap Scene_Home.OnClickGacha", "tap Layout_Gacha.OnClickFriendSingle");
		// FP 50 is below the 100 a single draw costs, so the shortage message shows and FP stays
		// at 50.
		Assert.Contains(StringTable.SHORTAGE_FP.Split('\n')[0], Play.Screen());
		Assert.Equal(50, SaveDataManager.Fp);
	}

	[Fact]
	public void AnOrbPackPurchaseAnswersUnpaidAndGrantsNothing()
	{
		Home("ペリノア");
		int orb = SaveDataManager.Orb;
		// The first in-app pack is tapped; the purchase comes back unpaid, so orb must not change
		// while a common message dialog is shown.
		Play.Do("tap Scene_Home.OnClickShop", "tap Layout_Shop.OnClickIAB 0");
		Assert.Equal(orb, SaveDataManager.Orb);
		Assert.Contains("DialogCommonMessage", Play.Screen());
	}

	[Fact]
	public void TheShopsStaminaRefillFillsUpToTheMaximum()
	{
		Home("ケイ");
		SaveDataManager.Stamina = 1;
		SaveDataManager.Orb = 300;
		// The refill costs 100 orb (300 to 200) and must raise stamina to what
		// PlayerManager.CalcCurrentStamina returns.
		Play.Do("tap Scene_Home.OnClickShop", "tap Layout_Shop.OnClickStamina", "tap DialogCommonMessage.OnClickPositive");
		Assert.Equal(200, SaveDataManager.Orb);
		Assert.Equal(CommonLib.Singleton<PlayerManager>.Instance.CalcCurrentStamina(), SaveDataManager.Stamina);
	}

	[Fact]
	public void TheShopListsItsItemsAndSellsThemForGoldAndOrb()
	{
		Home("ガレス");
		SaveDataManager.Gold = 600;
		SaveDataManager.Orb = 100;
		int items = ItemManager.GetAllItemData().Count;
		Play.Do("tap Scene_Home.OnClickShop");
		// Only active rows are kept, sorted top to bottom by local y, so list positions match the
		// order on screen: 19 rows, with the named items at positions 0, 7, 12 and 18.
		var names = UnityEngine.Object.FindObjectsOfType<Shop_ItemList_Row>().Where(r => r.gameObject.activeInHierarchy)
			.OrderByDescending(r => r.transform.localPosition.y).Select(r => r.label_name.text).ToList();
		Assert.Equal(new[] { 19, 0, 7, 12, 18 }, new[] { names.Count, names.IndexOf("ブロンズソード"), names.IndexOf("木の盾"), names.IndexOf("回復薬"), names.IndexOf("コロシアムチケット") });
		// Row 0 is bought for gold and row 18 for orb, each through the buy dialog and its
		// confirmation; gold goes from 600 to 100 and orb from 100 to 70.
		Play.Do("tap Shop_ItemList_Row.OnClickBuy@0", "tap DialogItemBuy.OnClickBuy", "tap DialogCommonMessage.OnClickPositive",
			"tap Shop_ItemList_Row.OnClickBuy@18", "tap DialogItemBuy.OnClickBuy", "tap DialogCommonMessage.OnClickPositive");
		Assert.Equal(new[] { "ブロンズソード", "コロシアムチケット" }, ItemManager.GetAllItemData().Skip(items).Select(d => d.ItemData.name));
		object orb = null;
		// The user's server row is read back to check that the orb was written there too; the
		// field comes back as a long, hence 70L.
		var q = new NCMB.NCMBQuery<NCMB.NCMBObject>("UserData");
		q.WhereEqualTo(NiftyNetwork.FIELD_USER_NAME, "ガレス");
		q.FindAsync((list, e) => orb = list[0][NiftyNetwork.FIELD_ORB]);
		Assert.Equal(new object[] { 100, 70, 70L }, new object[] { SaveDataManager.Gold, SaveDataManager.Orb, orb });
		// Row 0 costs 500 gold and only 100 is left, so a second buy shows the shortage message
		// and leaves gold alone.
		Play.Do("tap Shop_ItemList_Row.OnClickBuy@0", "tap DialogItemBuy.OnClickBuy");
		Assert.Contains(StringTable.SHORTAGE_JW, Play.Screen());
		Assert.Equal(100, SaveDataManager.Gold);
		// With only one equip slot, buying row 18 is refused with the full-slot message.
		SaveDataManager.ItemEquipSlotMax = 1;
		Play.Do("tap DialogItemBuy.OnClickClose", "tap Shop_ItemList_Row.OnClickBuy@18");
		Assert.Contains(StringTable.SHOTAGE_ITEM_EQUIP_SLOT.Split('\n')[0], Play.Screen());
		Play.Do("tap DialogCommonMessage.OnClickClose", "tap Shop_ItemList_Row.OnClickDetail@3");
		Assert.Contains(Play.Screen().Split('\n'), l => l.Contains("item_detail/label_name") && l.Contains("ハンドアクス"));
		Assert.Empty(UnityEngine.EngineHost.Errors);
	}

	[Fact]
	public void ThePresentIsReceivedOnce()
	{
		Home("エクター");
		int orb = SaveDataManager.Orb;
		// The present tab's one row grants 5 orb; after going home and coming back, the row must
		// be gone from both the screen dump and the scene.
		Play.Do("tap Scene_Home.OnClickLegionBranch", "tap Layout_LegionBranch.OnClickPresenetTab", "tap Present_Row.OnClick");
		Assert.Equal(orb + 5, SaveDataManager.Orb);
		Play.Do("tap DialogCommonMessage.OnClickClose", "tap Scene_Home.OnClickHome", "tap Scene_Home.OnClickLegionBranch", "tap Layout_LegionBranch.OnClickPresenetTab");
		Assert.DoesNotContain("Present_Row", Play.Screen());
		Assert.Null(UnityEngine.Object.FindObjectOfType<Present_Row>());
	}

	[Fact]
	public void CollectAllRefusedForFullSlotsKeepsTheMissionsForLater()
	{
		Home("ラーンスロット");
		int orb = SaveDataManager.Orb;
		// A slot limit of 1 makes collect-all refuse; after raising it to 100, collecting again
		// must pay the present's 5 and the mission's 10, which proves the refusal consumed
		// nothing.
		SaveDataManager.ItemEquipSlotMax = 1;
		Play.Do("tap Scene_Home.OnClickLegionBranch", "tap Layout_LegionBranch.OnClickCollectivelyReceive");
		Assert.Contains(StringTable.SHOTAGE_ITEM_EQUIP_SLOT.Split('\n')[0], Play.Screen());
		SaveDataManager.ItemEquipSlotMax = 100;
		Play.Do("tap DialogCommonMessage.OnClickClose", "tap Layout_LegionBranch.OnClickCollectivelyReceive", "wait 2");
		Assert.Equal(orb + 5 + 10, SaveDataManager.Orb);	// the present and the first login's mission
	}

	[Fact]
	public void SellingAnItemPaysItsPrice()
	{
		Home("ボールス");
		var guid = ItemManager.Add(2);
		// The sale price is read before the sale, so the gold gain can be checked exactly.
		int price = ItemManager.GetItemData(guid).ItemData.price_sell;
		int gold = SaveDataManager.Gold;
		int count = ItemManager.GetArrayItemAtEquip().Count;
		Play.Do("tap Scene_Home.OnClickItem", "tap Layout_Item.OnClickSale");
		var row = UnityEngine.Object.FindObjectsOfType<Inventory_Item_Row>().First(r => r.gameObject.activeInHierarchy && r.CurrentGuid == guid);
		// The tap index is the row's position among active rows, worked out the same way as in
		// TapRow.
		Play.Do("tap Inventory_Item_Row.OnClickRow@" + UnityEngine.Object.FindObjectsOfType<Inventory_Item_Row>().Where(r => r.gameObject.activeInHierarchy).ToList().IndexOf(row),
			"tap Layout_Item.OnClickSaleExec", "tap DialogSaleCation.OnClickSale");
		Assert.Equal(count - 1, ItemManager.GetArrayItemAtEquip().Count);
		Assert.False(ItemManager.CheckGuid(guid));
		Assert.Equal(gold + price, SaveDataManager.Gold);
	}

	/// <summary>
	/// Turns an item guid into the tap command for its row; First throws when no active row carries
	/// that guid, so the test fails at that point.
	/// </summary>
	static string TapRow(string guid)
	{
		var rows = UnityEngine.Object.FindObjectsOfType<Inventory_Item_Row>().Where(r => r.gameObject.activeInHierarchy).ToList();
		return "tap Inventory_Item_Row.OnClickRow@" + rows.IndexOf(rows.First(r => r.CurrentGuid == guid));
	}

	[Fact]
	public void StrengtheningAtTheLevelCapIsRefusedAndTakesNothing()
	{
		Home("ガウェイン");
		var base_guid = ItemManager.Add(2);
		// A very large exp gain puts the base item at its level cap, so strengthening it must be
		// refused.
		ItemManager.GetItemData(base_guid).AddExp(int.MaxValue / 2);
		var material = ItemManager.Add(2);
		SaveDataManager.Gold = 100000;
		Play.Do("tap Scene_Home.OnClickItem", "tap Layout_Item.OnClickStrength");
		Play.Do(TapRow(base_guid));
		Play.Do(TapRow(material), "tap Layout_Item.OnClickStrengthStart");
		Assert.Contains(StringTable.LAYOUT_ITEM_CATION_BASE_MAX.Split('\n')[0], Play.Screen());
		// The refusal must leave gold at 100000 and the material still owned.
		Assert.Equal(100000, SaveDataManager.Gold);
		Assert.True(ItemManager.CheckGuid(material));
	}

	[Fact]
	public void TheShopDetailShowsItsOwnStrengthSkillAfterAnOwnedItemsDetail()
	{
		Home("ユーウェイン");
		var guid = ItemManager.Add(3);
		Play.Do("tap Scene_Home.OnClickItem");
		Play.Do(TapRow(guid));
		// The same label object is read before and after; the shop detail must replace the owned
		// item's 'none' text with skill 0's text, shown in white.
		var text = ItemManager.Instance.item_detail.array_label_skill_text[(int)Item_Detail.SkillType.Strength];
		Assert.Equal(StringTable.ITEM_DETAIL_SKILL_STRENGTH_NONE, text.text);
		Play.Do("back", "tap Scene_Home.OnClickShop", "tap Shop_ItemList_Row.OnClickDetail@0");
		Assert.Equal(DatabaseManager.Skill.GetDataAtId(0).text, text.text);
		Assert.Equal(UnityEngine.Color.white, text.color);
	}

	[Fact]
	public void TheSavedNicknameLeavesTheEnterButtonGreyed()
	{
		Home("ラモラック");
		Play.Do("tap Window_PlayerStatus.OnClickParameter", "tap DialogParameter.OnClickNickname", "tap DialogParameterNicknameRow.OnClick@0");
		var dialog = Window_PlayerStatus.Instance.dialog_parameter;
		// The caption fills <nickname> with the saved nickname's name; tapping the row that is
		// already saved keeps the enter button's collider off.
		Assert.Equal(StringTable.DIALOG_NICKNAME_CAPTION.Replace("<nickname>", DatabaseManager.NickName.GetDataAtId(SaveDataManager.NicknameId).name), dialog.label_current_nickname.text);
		Assert.False(dialog.col_enter_button_nickname.enabled);
	}
}
