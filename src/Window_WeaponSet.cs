/*
 * Drives the quest's bottom command bar: three weapon slots with SP gauge sliders, plus the menu,
 * item and escape buttons. The chosen slot lives in a static index, and SelectWeapon changes it
 * only for a filled slot. After a change, the player's equip stats and UiMainGame's weapon data
 * are recalculated and the slots are redrawn. Slot icons are built once on the first refresh and
 * re-filled afterwards. RefreshBattleBefore and RefreshBattleAfter show or hide the escape button,
 * and DoUpdate only refreshes the gauges each frame.
 */
using UnityEngine;

/// <summary>
/// クエスト中の下のコマンド: 武器 3 枠 (必殺技ゲージ付き) の持ち替え、メニュー、アイテム、逃げる。
/// UiMainGame が DoInit / DoUpdate を呼ぶ
/// </summary>
public class Window_WeaponSet : CommonLib.Singleton<Window_WeaponSet>
{
	private const int WEAPON_NUM = 3;

	// 武器枠 (Weapon_Slot_1..3 順)。アイコンは array_root_weapon の下に作る
	public GameObject[] array_root_weapon;
	public UISprite[] array_sp_frame;
	public UISlider[] array_slider_sp;
	public BoxCollider[] array_col_weapon;

	public GameObject obj_escape;		// 戦闘中だけ出る
	public BoxCollider col_escape;

	public Layout_Menu layout_menu;

	/// <summary>
	/// This is static, so the choice outlives this component and other code reads it through
	/// SelectWeaponIdx. ResetData is what returns it to 0.
	/// </summary>
	private static int select_weapon_idx;
	private ItemUnit[] array_unit;

	// 今持っている武器 (0..2)
	public static int SelectWeaponIdx
	{
		get { return select_weapon_idx; }
	}

	public void OnClick_Weapon_Slot_1()
	{
		SelectWeapon(0);
	}

	public void OnClick_Weapon_Slot_2()
	{
		SelectWeapon(1);
	}

	public void OnClick_Weapon_Slot_3()
	{
		SelectWeapon(2);
	}

	public void OnClick_Menu()
	{
		layout_menu.gameObject.SetActive(true);
		layout_menu.Open();
	}

	// メニューのリタイア: クエストを諦めてホームへ (得たものは捨てる)
	public void OnClick_Retire()
	{
		if (!layout_menu.IsOpen)
		{
			return;
		}
		// The empty callback leaves the quest running. The other one quits the dungeon and returns
		// home with a Failure result.
		CommonLib.Singleton<DialogManager>.Instance.OpenCommonMessage(DialogCommonMessage.Type.Confirm, StringTable.QUEST_GIVEUP, () => { }, () =>
		{
			MainGameManager.Instance.DungeonQuit();
			Layout_Clear.ReturnHome(MainGameManager.Result.Failure);
		});
	}

	// 消費アイテムの一覧 (タップで詳細・使用)
	public void OnClick_Item()
	{
		CommonLib.Singleton<Window_Item>.Instance.Open(Window_Item.Mode.QUEST, null);
	}

	public void OnClick_Escape()
	{
		if (!BattleManager.IsPlayerTurn)
		{
			return;
		}
		// Buttons are locked before the escape action so that no second tap lands during it. They
		// come back only if the turn is still the player's afterwards, as happens when the escape
		// fails.
		SetButtonCol(false);
		BattleManager.instance.ActionPlayerEscape();
		// ボスからは逃げられず、ターンはそのまま
		if (BattleManager.IsPlayerTurn)
		{
			SetButtonCol(true);
		}
	}

	// 武器枠と逃げるボタンを押せるか
	public void SetButtonCol(bool _enable)
	{
		foreach (BoxCollider col in array_col_weapon)
		{
			col.enabled = _enable;
		}
		col_escape.enabled = _enable;
	}

	// 戦闘に入った
	public void RefreshBattleBefore()
	{
		obj_escape.SetActive(true);
		RefreshData();
	}

	// 戦闘が終わった・移動中
	public void RefreshBattleAfter()
	{
		obj_escape.SetActive(false);
		RefreshData();
	}

	public void RefreshData()
	{
		CreateUnit();
		string[] equip = PlayerManager.ArrayEquip;
		for (int i = 0; i < WEAPON_NUM; i++)
		{
			array_unit[i].SetData(equip[i]);
			if (string.IsNullOrEmpty(equip[i]))
			{
				// An empty equip id still goes through SetData first; the slot is then drawn as a
				// blank weapon.
				array_unit[i].SetWeaponBlank();
			}
			array_sp_frame[i].color = i == select_weapon_idx ? ColorTable.SortFrameEnable : Color.white;
		}
		UpdateGauge();
	}

	// ダンジョンを出た: 1 つ目の武器に戻す
	public void ResetData()
	{
		select_weapon_idx = 0;
		layout_menu.gameObject.SetActive(false);
	}

	private void SelectWeapon(int _idx)
	{
		// Tapping an empty slot changes nothing, neither the index nor the stats.
		if (string.IsNullOrEmpty(PlayerManager.ArrayEquip[_idx]))
		{
			return;
		}
		select_weapon_idx = _idx;
		PlayerManager.CalcEquipStatus(false);
		// ゲージが溜まっていない武器に替えたら必殺技の構えを解く
		if (UiMainGame.IsSkillSelect && !PlayerManager.IsWeaponSpMax)
		{
			UiMainGame.Instance.SetSkillButton(false);
		}
		UiMainGame.Instance.SetWeaponData();
		RefreshData();
	}

	private void UpdateGauge()
	{
		for (int i = 0; i < WEAPON_NUM; i++)
		{
			array_slider_sp[i].value = PlayerManager.Instance.GetWeaponSp(i) / PlayerManager.WEAPON_SP_MAX;
		}
	}

	// 武器アイコンは初めて使う時に作る (タップは枠のボタンで受ける)
	private void CreateUnit()
	{
		// Built only once; later refreshes reuse the same three ItemUnit objects.
		if (array_unit != null)
		{
			return;
		}
		array_unit = new ItemUnit[WEAPON_NUM];
		for (int i = 0; i < WEAPON_NUM; i++)
		{
			GameObject obj = PrefabManager.CreateInstance(array_root_weapon[i], PrefabManager.LIST_ITEM_UNIT);
			obj.transform.SetLocalPosition(Vector3.zero);
			array_unit[i] = obj.GetComponent<ItemUnit>();
			array_unit[i].col.enabled = false;
		}
	}

	public override void DoInit()
	{
		layout_menu.gameObject.SetActive(false);
		RefreshData();
	}

	public override void DoUpdate()
	{
		UpdateGauge();
	}

	public override bool DoBack()
	{
		// 開いているメニューを閉じる
		if (layout_menu.gameObject.activeSelf)
		{
			if (layout_menu.IsOpen)
			{
				layout_menu.OnClick_Close();
			}
			// Back is consumed whenever the menu object is active, even if it is not open yet, so
			// it cannot reach the screens below.
			return true;
		}
		return false;
	}
}
