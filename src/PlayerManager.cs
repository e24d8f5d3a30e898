/*
 * Player state shared by the screens and by battle. Base status and the eight equipment guids live
 * in static fields that Load fills lazily from PlayerPrefs. EquipStatus adds the selected weapon,
 * armour, sphere bonuses and skill offsets, and is recalculated when the selected weapon changes.
 * Current HP/MP, ailments as flag bits with per-ailment turn counts, resistances and per-weapon
 * special gauges are changed by the battle methods, and RefreshUi updates the dungeon display
 * after each change. DoUpdate applies timed stamina recovery every frame.
 */
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;
using CommonLib;
using StatusAilment = BattleManager.StatusAilment;

/// <summary>
/// プレイヤーの状態: ステータス・装備・HP/MP・状態異常・必殺技ゲージ
/// </summary>
public class PlayerManager : Singleton<PlayerManager>
{
	// 装備スロット (ArrayEquip の並び)
	public enum EquipType
	{
		None = -1,
		/// <summary>
		/// Slots 0 to 2 are weapons, and only the selected one counts toward status.
		/// </summary>
		Weapon_Slot_1,
		Weapon_Slot_2,
		Weapon_Slot_3,
		Shield,
		Helmet,
		Armor,
		Gauntlet,
		Shoes,
	}

	public const float WEAPON_SP_MAX = 1f;			// 必殺技ゲージ満タン
	/// <summary>
	/// Max stamina = STAMINA_BASE + level - 1, so level 1 gives 20 and level 10 gives 29.
	/// </summary>
	internal const int STAMINA_BASE = 20;			// レベル1のスタミナ最大値 (レベル毎に +1)
	private const int EQUIP_NUM = 8;
	private const int WEAPON_NUM = 3;
	/// <summary>
	/// 1 / 0.2 = 5 turns to fill at _val 1 with no skill multiplier.
	/// </summary>
	private const float DEFAULT_ADD_SP = 0.2f;		// add_sp の無い武器は 5 ターンで満タン
	private const float DANGER_HP_RATE = 0.25f;		// ピンチ表示になる HP の割合
	private const float TOLERANCE_PER = 0.5f;		// 耐性スキルで状態異常を防ぐ確率
	private static readonly Vector3 POS_HP_FONT = new Vector3(-95f, -255f, 0f);		// HP 表示の位置
	private static readonly Vector3 POS_HP_EFFECT = new Vector3(-270f, -326f, 0f);

	private const string KEY_STATUS = "DATA_PLAYER_STATUS";
	private const string KEY_EQUIP = "DATA_PLAYER_EQUIP";
	private const string KEY_EXP = "DATA_PLAYER_EXP";
	private const string KEY_FREE_POINT = "DATA_PLAYER_FREE_POINT";
	private const int EXP_PER_LEVEL = 100;		// 次のレベルまで = レベル x 100
	private const int POINT_PER_LEVEL = 3;		// レベルアップで得る振り分けポイント
	/// <summary>
	/// String keys are written by SaveData and SetEquip; int keys by AddExp and FreePoint.
	/// </summary>
	internal static readonly string[] SaveKeys = { KEY_STATUS, KEY_EQUIP };
	internal static readonly string[] SaveIntKeys = { KEY_EXP, KEY_FREE_POINT };

	private static Status_Player base_status;
	private static Status_Player equip_status;
	/// <summary>
	/// EquipStatus compares this with the current weapon guid to decide on a recalculation.
	/// </summary>
	private static string calc_weapon_guid;		// equip_status を計算した時の武器
	private static string[] array_equip;
	private static int hp_current;
	private static int mp_current;
	private static float escape_percent;

	/// <summary>
	/// Indexed by GetStatusAilmentIndex and sized by the index of All.
	/// </summary>
	public int[] ailment_cnt = new int[BattleManager.GetStatusAilmentIndex(StatusAilment.All)];
	public StatusAilment status_ailment;
	public float[] array_weapon_sp = new float[WEAPON_NUM];
	/// <summary>
	/// Bits added by SetStatusAilmentStrength and cleared only by AllRecovery.
	/// </summary>
	private StatusAilment ailment_strength;			// 耐性スキルのある状態異常

	#region ステータス
	// 割り振り込みの素のステータス
	public static Status_Player BaseStatus
	{
		// Load works only while base_status is null, so later reads return the cached object.
		get { Load(); return base_status; }
	}

	// 装備・スキル込み (武器を持ち替えたら計算し直す)
	public static Status_Player EquipStatus
	{
		get
		{
			Load();
			// Rebuilt on first use or when the selected weapon guid differs from calc_weapon_guid;
			// other equipment changes take effect through CalcEquipStatus.
			if (equip_status == null || calc_weapon_guid != CurrentWeaponGuid) CalcEquipStatus(false);
			return equip_status;
		}
	}

	// 装備品の guid (EquipType 順、空き = "")
	public static string[] ArrayEquip
	{
		get { Load(); return array_equip; }
	}

	public static FriendData FriendData { get; set; }

	public static string CurrentWeaponGuid
	{
		get { return ArrayEquip[CurrentWeaponIdx]; }
	}

	public static string Name { get { return SaveDataManager.UserName; } }
	public static int TeamCode { get { return SaveDataManager.TeamCode; } }
	public static int HpCurrent { get { return hp_current; } }
	public static int MpCurrent { get { return mp_current; } }
	public static bool IsDead { get { return hp_current <= 0; } }
	public static bool IsDangerHpValue { get { return hp_current <= EquipStatus.hp * DANGER_HP_RATE; } }
	public static float EscapePercent { get { return escape_percent; } }
	public static bool IsWeaponSpMax { get { return instance.GetWeaponSp(CurrentWeaponIdx) >= WEAPON_SP_MAX; } }

	private static int CurrentWeaponIdx
	{
		// Selected weapon index clamped to 0..2; e.g. 5 becomes 2 and -1 becomes 0.
		get { return Mathf.Clamp(Window_WeaponSet.SelectWeaponIdx, 0, WEAPON_NUM - 1); }
	}

	// 装備をセット (同じ物が他のスロットにあれば外す)
	public static void SetEquip(EquipType _type, string _guid, bool _is_calc)
	{
		string[] equip = ArrayEquip;
		// Null counts as empty. The old item in the slot is marked unequipped and any other slot
		// holding the same guid is emptied, so one item never sits in two slots; the new item is
		// then marked with the slot type and the whole array is saved comma-joined.
		_guid = _guid ?? string.Empty;
		if (!string.IsNullOrEmpty(equip[(int)_type])) ItemManager.SetEquip(equip[(int)_type], EquipType.None);
		for (int i = 0; i < EQUIP_NUM; i++)
		{
			if (_guid.Length > 0 && equip[i] == _guid) equip[i] = string.Empty;
		}
		equip[(int)_type] = _guid;
		if (_guid.Length > 0) ItemManager.SetEquip(_guid, _type);
		PlayerPrefs.SetString(KEY_EQUIP, string.Join(",", equip));
		if (_is_calc) CalcEquipStatus(false);
	}

	// 素のステータス + 防具と選んでいる武器 (レベル込み + モンスタースフィア) + スキル
	// true なら HP/MP を最大まで戻す
	public static void CalcEquipStatus(bool _is_recovery)
	{
		Status_Player status = new Status_Player(BaseStatus);
		int weapon_idx = CurrentWeaponIdx;
		for (int i = 0; i < EQUIP_NUM; i++)
		{
			// Of the three weapon slots only the selected one counts; slots 3 to 7 always count.
			if (i < WEAPON_NUM && i != weapon_idx) continue;
			if (string.IsNullOrEmpty(array_equip[i])) continue;
			Item._Data item = ItemManager.GetItemData(array_equip[i]);
			status.atk += item.GetLevelCalcValue(Item.CalcState.ATK);
			status.def += item.GetLevelCalcValue(Item.CalcState.DEF);
			status.mat += item.GetLevelCalcValue(Item.CalcState.MAT);
			status.mdf += item.GetLevelCalcValue(Item.CalcState.MDF);
			status.spd += item.GetLevelCalcValue(Item.CalcState.SPD);
			// The sphere bonus from enchant_id adds plain atk to spd, without level scaling.
			AddStatus(status, GetMondamaUpStatus(item.enchant_id));
		}
		if (Singleton<SkillManager>.Instance != null)
		{
			AddStatus(status, Singleton<SkillManager>.Instance.Skill_Status_Offset);
		}
		equip_status = status;
		// Remembered so EquipStatus can tell when the weapon changes.
		calc_weapon_guid = array_equip[weapon_idx];

		// Without recovery, current HP/MP are only clamped to the new max; e.g. 280 HP with a new
		// max of 250 becomes 250.
		if (_is_recovery)
		{
			hp_current = status.hp;
			mp_current = status.mp;
		}
		else
		{
			hp_current = Mathf.Min(hp_current, status.hp);
			mp_current = Mathf.Min(mp_current, status.mp);
		}
	}

	// モンスタースフィアで上がる能力 (スフィアのアイテムの能力値)
	public static Status_Base GetMondamaUpStatus(int _enchant_id)
	{
		Status_Base status = new Status_Base();
		// A negative id or an unknown item gives an all-zero status.
		ExcelData_Item.ItemData data = _enchant_id < 0 ? null : DatabaseManager.Item.GetItemDataAtId(_enchant_id);
		if (data == null) return status;
		status.atk = data.atk;
		status.def = data.def;
		status.mat = data.mat;
		status.mdf = data.mdf;
		status.spd = data.spd;
		return status;
	}

	private static void AddStatus(Status_Base _to, Status_Base _add)
	{
		_to.hp += _add.hp;
		_to.mp += _add.mp;
		_to.atk += _add.atk;
		_to.def += _add.def;
		_to.mat += _add.mat;
		_to.mdf += _add.mdf;
		_to.spd += _add.spd;
	}

	// 振り分けられる残りのポイント (レベルアップで増える)
	public static int FreePoint
	{
		get { return PlayerPrefs.GetInt(KEY_FREE_POINT, 0); }
		set { PlayerPrefs.SetInt(KEY_FREE_POINT, value); }
	}

	// 経験値を足す。レベルが上がったらポイントを得てスタミナを全回復
	public static void AddExp(int _exp)
	{
		int exp = PlayerPrefs.GetInt(KEY_EXP, 0) + _exp;
		// Each level needs level x 100. E.g. level 2 with 150 stored gains 100: 250 spends 200 to
		// reach level 3, and 50 stays below 300. Each level adds 3 points and refills stamina to
		// the new max.
		while (exp >= BaseStatus.level * EXP_PER_LEVEL)
		{
			exp -= BaseStatus.level * EXP_PER_LEVEL;
			BaseStatus.level++;
			FreePoint += POINT_PER_LEVEL;
			SaveDataManager.Stamina = instance.CalcCurrentStamina();
		}
		// Only the remainder is stored; the raised level lives in the cached BaseStatus and is
		// written by SaveData.
		PlayerPrefs.SetInt(KEY_EXP, exp);
	}

	// スタミナの最大値
	public int CalcCurrentStamina()
	{
		return STAMINA_BASE + BaseStatus.level - 1;
	}

	public void SetEscapePercent(float _per)
	{
		escape_percent = _per;
	}
	#endregion

	#region HP/MP
	// 受けたダメージ (敵の攻撃ならガード系スキルを通す。混乱の自傷はプレイヤーのターン中)
	public void SetDamage(int _dmg)
	{
		// Guards apply only outside the player's turn; damage of zero or less then does nothing.
		if (!BattleManager.IsPlayerTurn) _dmg = GuardDamage(_dmg);
		if (_dmg <= 0) return;

		hp_current = Mathf.Max(0, hp_current - _dmg);
		Window_Log.Add(_dmg + StringTable.BATTLE_PLAYER_DAMAGE);
		if (IsMainGame)
		{
			ShowFont(_dmg.ToString(), Effect_DamageFont.SpriteType.Normal);
			UiMainGame.Instance.ShakeUi();
		}
		// 攻撃を受けると目が覚める
		if (IsStatusAilment(StatusAilment.Sleep)) Cure(StatusAilment.Sleep);
		RefreshUi();
	}

	// ジャストガード > ダメージ無効 > フレンドガード
	private int GuardDamage(int _dmg)
	{
		SkillManager skill = SkillManager.instance;
		// A just guard blocks everything; next, a nullity guard returning 0 blocks everything;
		// otherwise the damage is scaled by GurdFriend and floored, e.g. 100 x 0.8 = 80.
		if (skill.IsGurd())
		{
			Window_Log.Add(Name + StringTable.BATTLE_JUST_GUARD);
			return 0;
		}
		if (_dmg > 0 && skill.NullityDamageGuard(_dmg) == 0)
		{
			Window_Log.Add(Name + StringTable.BATTLE_NULLITY_GUARD);
			return 0;
		}
		return Mathf.FloorToInt(_dmg * skill.GurdFriend());
	}

	// 回復 (呪いの時は HP が最大にならない)
	public void SetRecovery(int _hp, int _mp)
	{
		if (_hp <= 0 && _mp <= 0) return;
		if (_hp > 0)
		{
			// Under Curse the cap is max - 1. The outer Max keeps healing from lowering HP already
			// above the cap; e.g. a cursed player at 500 of 500 stays at 500.
			int hp_max = EquipStatus.hp - (IsStatusAilment(StatusAilment.Curse) ? 1 : 0);
			hp_current = Mathf.Max(hp_current, Mathf.Min(hp_current + _hp, hp_max));
		}
		if (_mp > 0)
		{
			mp_current = Mathf.Max(mp_current, Mathf.Min(mp_current + _mp, EquipStatus.mp));
		}
		Singleton<AudioManager>.Instance.PlaySe(AudioManager.SE.Heal);
		if (IsMainGame && _hp > 0)
		{
			ShowFont(_hp.ToString(), Effect_DamageFont.SpriteType.Recovery);
			EffectManager.Add_UI(EffectManager.Type.Player_Recovery_HP, POS_HP_EFFECT);
		}
		RefreshUi();
	}

	// スキルの消費
	public void SetMpExpend(int _mp)
	{
		// Floors at 0, with no log or display.
		mp_current = Mathf.Max(0, mp_current - _mp);
	}

	public void SetHpExtend(int _hp)
	{
		hp_current = Mathf.Max(0, hp_current - _hp);
		RefreshUi();
	}

	// 中断データからの復帰
	public void SetHpCurrent(int _hp)
	{
		// Set as given, with no clamp to the max.
		hp_current = _hp;
	}

	public void SetMpCurrent(int _mp)
	{
		mp_current = _mp;
	}

	// ゲームオーバーからのリトライ: 全快して状態異常も治る
	public void RetryRecovery()
	{
		CalcEquipStatus(true);
		CureAilment(StatusAilment.All, false);
		AchievementManager.AddAchievementData(AchievementManager.Type.Retry, 1);
		RefreshUi();
	}

	// ホームに戻った時: 全快、状態異常・耐性・必殺技ゲージを戻す
	public void AllRecovery()
	{
		CalcEquipStatus(true);
		CureAilment(StatusAilment.All, false);
		ailment_strength = StatusAilment.None;
		// A new array zeroes every weapon gauge.
		array_weapon_sp = new float[WEAPON_NUM];
	}
	#endregion

	#region 状態異常
	public bool IsStatusAilment(StatusAilment _ailment)
	{
		// True only when every bit of _ailment is set.
		return (status_ailment & _ailment) == _ailment;
	}

	// 耐性スキルがあれば TOLERANCE_PER の確率で防ぐ
	public void AddStatusAilment(StatusAilment _ailment)
	{
		int no = BattleManager.GetStatusAilmentIndex(_ailment);
		// An ailment already present, or one resisted at TOLERANCE_PER chance when it is in
		// ailment_strength, only logs and keeps the current turn count.
		if (IsStatusAilment(_ailment))
		{
			AddLog(TEXT_ALREADY[no]);
			return;
		}
		if ((ailment_strength & _ailment) == _ailment && UnityEngine.Random.value < TOLERANCE_PER)
		{
			AddLog(TEXT_TOLERANT[no]);
			return;
		}
		// 眠ると混乱と毒は消える
		if (_ailment == StatusAilment.Sleep) CureAilment(StatusAilment.Confusion | StatusAilment.Poison, false);
		AddLog(TEXT_ADD[no]);
		// The turn count comes from BattleCalc for this index.
		ailment_cnt[no] = BattleCalc.GetAilmentCureTurn(no);
		status_ailment |= _ailment;
		RefreshUi();
	}

	// 耐性スキル (SkillManager.SetSkillStatus から)
	public void SetStatusAilmentStrength(StatusAilment _ailment)
	{
		ailment_strength |= _ailment;
	}

	public void Cure(StatusAilment _ailment)
	{
		CureAilment(_ailment, true);
		RefreshUi();
	}

	private void CureAilment(StatusAilment _ailment, bool _is_log)
	{
		// Walks single bits 1<<i for i below Length - 1; each active bit inside _ailment is
		// cleared along with its counter. Berserk uses a fixed log line; others use TEXT_CURE, and
		// AddLog skips empty texts.
		for (int i = 0; i < ailment_cnt.Length - 1; i++)
		{
			StatusAilment one = (StatusAilment)(1 << i);
			if ((_ailment & one) == 0 || !IsStatusAilment(one)) continue;
			int no = BattleManager.GetStatusAilmentIndex(one);
			status_ailment &= ~one;
			ailment_cnt[no] = 0;
			if (!_is_log) continue;
			if (one == StatusAilment.Berserk) Window_Log.Add(StringTable.BATTLE_CURE_BERSERK);
			else AddLog(TEXT_CURE[no]);
		}
	}

	private void AddLog(string _text)
	{
		if (!string.IsNullOrEmpty(_text)) Window_Log.Add(Name + _text);
	}

	// GetStatusAilmentIndex 順: None, 暗闇, 麻痺, 睡眠, 混乱, 毒, 呪い, 暴走
	private static string[] TEXT_ADD
	{
		// Rebuilt on each access and indexed by ailment index; empty entries mean no log line.
		get { return new[] { "", StringTable.BATTLE_PLAYER_ADDBLINDNESS, StringTable.BATTLE_PLAYER_ADDPARALYSIS, StringTable.BATTLE_PLAYER_ADDSLEEP, StringTable.BATTLE_PLAYER_ADDCONFUSION, StringTable.BATTLE_PLAYER_ADDPOISON, "", StringTable.BATTLE_PLAYER_ADDBERSERK }; }
	}
	private static string[] TEXT_ALREADY
	{
		get { return new[] { "", StringTable.BATTLE_ALREADY_BLINDNESS, StringTable.BATTLE_ALREADY_PARALYSIS, StringTable.BATTLE_ALREADY_SLEEP, StringTable.BATTLE_ALREADY_CONFUSION, StringTable.BATTLE_ALREADY_POISON, "", "" }; }
	}
	private static string[] TEXT_TOLERANT
	{
		get { return new[] { "", StringTable.PLAYER_TOLERANT_BLINDNESS, StringTable.PLAYER_TOLERANT_PARALYSIS, StringTable.PLAYER_TOLERANT_SLEEP, StringTable.PLAYER_TOLERANT_CONFUSION, StringTable.PLAYER_TOLERANT_POISON, "", "" }; }
	}
	private static string[] TEXT_CURE
	{
		get { return new[] { "", StringTable.BATTLE_CURE_BLINDNESS, StringTable.BATTLE_CURE_PARALYSIS, StringTable.BATTLE_CURE_SLEEP, "", StringTable.BATTLE_CURE_POISON, "", "" }; }
	}
	#endregion

	#region 必殺技ゲージ
	public float GetWeaponSp(int _idx)
	{
		return array_weapon_sp[_idx];
	}

	public void SetWeponSp(float[] _array_sp)
	{
		// Copies up to the shorter length; extra values are ignored.
		for (int i = 0; i < array_weapon_sp.Length && i < _array_sp.Length; i++)
		{
			array_weapon_sp[i] = _array_sp[i];
		}
	}

	public void ResetCurrentWeaponSp()
	{
		array_weapon_sp[CurrentWeaponIdx] = 0f;
	}

	// 今の武器を満タンに (チュートリアル・デバッグ)
	public void AddWeaponSpMax()
	{
		array_weapon_sp[CurrentWeaponIdx] = WEAPON_SP_MAX;
	}

	// 1 ターン分 = 武器の add_sp。true なら持っている武器すべて、false なら今の武器
	public void AddWeaponSp(bool _is_all, float _val)
	{
		// Gain per weapon = _val x add_sp x skill multiplier, capped at 1; e.g. _val 1, add_sp 0.2
		// and mag 1.5 add 0.3.
		float mag = SkillManager.instance.SpecialGageUp();
		for (int i = 0; i < WEAPON_NUM; i++)
		{
			if (!_is_all && i != CurrentWeaponIdx) continue;
			array_weapon_sp[i] = Mathf.Min(WEAPON_SP_MAX, array_weapon_sp[i] + _val * GetAddSp(i) * mag);
		}
	}

	// 敵に削られる (単位は AddWeaponSp と同じ)
	public void DownWeponSp(float _val, bool _is_all)
	{
		for (int i = 0; i < WEAPON_NUM; i++)
		{
			if (!_is_all && i != CurrentWeaponIdx) continue;
			// Loss = _val x add_sp, with no skill multiplier, floored at 0.
			array_weapon_sp[i] = Mathf.Max(0f, array_weapon_sp[i] - _val * GetAddSp(i));
		}
	}

	private static float GetAddSp(int _idx)
	{
		// An empty slot or unknown item gives 0, so that gauge never moves; zero or negative
		// add_sp falls back to DEFAULT_ADD_SP.
		if (string.IsNullOrEmpty(ArrayEquip[_idx])) return 0f;
		ExcelData_Item.ItemData data = ItemManager.GetItemData(ArrayEquip[_idx]).ItemData;
		if (data == null) return 0f;
		return data.add_sp > 0f ? data.add_sp : DEFAULT_ADD_SP;
	}
	#endregion

	#region バトル
	// 敵の行動の後: 毒のダメージ、状態異常のターン経過と回復判定をしてからプレイヤーの行動へ
	public void LastAction()
	{
		StartCoroutine(_LastAction());
	}

	IEnumerator _LastAction()
	{
		// Poison ticks only while alive, with short waits around the damage.
		if (IsStatusAilment(StatusAilment.Poison) && !IsDead)
		{
			yield return new WaitForSeconds(0.2f);
			int dmg = BattleCalc.PoisonDamageCalc(EquipStatus.hp);
			hp_current = Mathf.Max(0, hp_current - dmg);
			Window_Log.Add(Name + StringTable.BATTLE_PLAYER_POISON + dmg + StringTable.BATTLE_PLAYER_DAMAGE);
			if (IsMainGame) UiMainGame.Instance.ShakeUi();
			RefreshUi();
			yield return new WaitForSeconds(0.5f);
		}

		// Each active ailment loses a turn; at zero or below it is cured only if IsCureRandom
		// passes, otherwise it stays and is checked again next time.
		if (!IsDead)
		{
			for (int i = 0; i < ailment_cnt.Length - 1; i++)
			{
				StatusAilment ailment = (StatusAilment)(1 << i);
				if (!IsStatusAilment(ailment)) continue;
				int no = BattleManager.GetStatusAilmentIndex(ailment);
				ailment_cnt[no] -= 1;
				if (ailment_cnt[no] <= 0 && BattleCalc.IsCureRandom(no)) Cure(ailment);
			}
		}

		// Always reached, handing control back to BattleManager.
		BattleManager.instance.ActionPlayerLastActionEnd();
	}
	#endregion

	#region フレンド
	public void SetFriend(Quest_Friend_Row _row)
	{
		FriendData = new FriendData();
		FriendData.SetData(_row);
	}

	public void FriendDataDelete()
	{
		FriendData = null;
	}
	#endregion

	#region 画面
	private static bool IsMainGame
	{
		get
		{
			Scene_Home home = Singleton<Scene_Home>.Instance;
			// False when Scene_Home is absent, so the battle methods also run without UI.
			return home != null && home.CurrentRoot == Scene_Home.Root.MainGame;
		}
	}

	// ダンジョン中ならピンチ・状態異常の表示を更新
	private static void RefreshUi()
	{
		if (IsMainGame) UiMainGame.Instance.SetDangerDisp();
	}

	private static void ShowFont(string _text, Effect_DamageFont.SpriteType _type)
	{
		GameObject obj = EffectManager.Add_UI(EffectManager.Type.Damage_Font, POS_HP_FONT);
		if (obj != null) obj.GetComponent<Effect_DamageFont>().Set(_text, false, _type);
	}
	#endregion

	#region セーブ
	// 初めて読んだ時とシーンを作り直した時に PlayerPrefs から読む
	private static void Load()
	{
		// Defaults are used unless the saved string has exactly eight comma-separated numbers in
		// the order level, hp, mp, atk, def, mat, mdf, spd. Equipment is padded to eight slots
		// with empty strings, HP/MP reset to the base values, and equip_status is cleared so it is
		// rebuilt.
		if (base_status != null) return;
		base_status = new Status_Player { level = 1, hp = 300, mp = 150, atk = 100, def = 100, mat = 100, mdf = 100, spd = 100 };
		string[] s = PlayerPrefs.GetString(KEY_STATUS, string.Empty).Split(',');
		if (s.Length == 8)
		{
			int[] v = Array.ConvertAll(s, x => int.Parse(x, CultureInfo.InvariantCulture));
			base_status = new Status_Player { level = v[0], hp = v[1], mp = v[2], atk = v[3], def = v[4], mat = v[5], mdf = v[6], spd = v[7] };
		}
		array_equip = new string[EQUIP_NUM];
		string[] e = PlayerPrefs.GetString(KEY_EQUIP, string.Empty).Split(',');
		for (int i = 0; i < EQUIP_NUM; i++)
		{
			array_equip[i] = i < e.Length ? e[i] : string.Empty;
		}
		equip_status = null;
		hp_current = base_status.hp;
		mp_current = base_status.mp;
	}

	// SaveDataManager.Save から
	internal static void SaveData()
	{
		Load();
		Status_Player s = base_status;
		// Written in the order Load reads.
		PlayerPrefs.SetString(KEY_STATUS, string.Join(",", new[] { s.level, s.hp, s.mp, s.atk, s.def, s.mat, s.mdf, s.spd }));
		PlayerPrefs.SetString(KEY_EQUIP, string.Join(",", array_equip));
	}

	void Awake()
	{
		base.Awake();
		// Clearing base_status makes Load reread PlayerPrefs for the new scene; friend data is
		// dropped.
		base_status = null;
		FriendData = null;
		Load();
	}

	// スタミナの時間回復 (NiftyNetwork の時計で 5 分に 1)
	public override void DoUpdate()
	{
		NiftyNetwork net = Singleton<NiftyNetwork>.Instance;
		if (net == null) return;
		// Heal points due are added up to the max, and StaminaHealed gets the amount and whether
		// stamina is now full, even when nothing was added.
		int heal = net.StaminaHeal();
		if (heal <= 0) return;
		int max = CalcCurrentStamina();
		if (SaveDataManager.Stamina < max) SaveDataManager.Stamina = Mathf.Min(SaveDataManager.Stamina + heal, max);
		net.StaminaHealed(heal, SaveDataManager.Stamina >= max);
	}
	#endregion
}
