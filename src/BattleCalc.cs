/*
 * Holds the battle formulas: damage dealt to an enemy, damage taken by the player, the element
 * multiplier and the coin flips for ailments and cures. DamageEnemy also spends the player's MP
 * for magic weapons and leaves its critical roll in IsCritical for the caller to read afterwards.
 */
using UnityEngine;

/// <summary>
/// 戦闘の計算式
/// </summary>
public static class BattleCalc
{
	private const float RANDOM_MIN = 0.9f;			// ダメージのぶれ
	private const float RANDOM_MAX = 1.1f;
	private const float CRITICAL_MAG = 1.5f;
	private const float DEATHBLOW_MAG = 2f;			// 必殺技の一撃
	private const float ELEMENT_STRONG = 1.5f;		// 属性の有利・不利
	private const float ELEMENT_WEAK = 0.75f;
	private const float AILMENT_PER = 0.5f;			// 暗闇・麻痺・混乱が効く確率
	private const float CURE_PER = 0.5f;			// ターン経過後に状態異常が治る確率
	private const int CURE_TURN = 3;				// 状態異常が治り始めるまでのターン数
	private const float POISON_PER = 0.01f;			// 毒: 最大HPの1%

	// 直前の DamageEnemy がクリティカルだったか
	public static bool IsCritical { get; private set; }

	/// <summary>
	/// 与えるダメージ: 攻撃² / (攻撃 + 防御) × ぶれ × 補正
	/// 魔法の武器は魔攻と魔防 (プレイヤーは MP を使い、足りなければ物理)
	/// </summary>
	public static int DamageEnemy(Status_Player _status, BattleEnemyData _enemy, Item._Data _weapon, bool _is_friend = false, bool _is_deathblow = false)
	{
		ExcelData_Item.ItemData weapon = _weapon != null ? _weapon.ItemData : null;
		bool is_magic = weapon != null && weapon.type == ExcelData_Item.Type.MAGIC;
		// MP is charged only for the player's own ordinary attack with a magic weapon that costs
		// MP. When the adjusted cost exceeds current MP, the attack falls back to physical stats,
		// so this check must come before atk and def are picked.
		if (is_magic && !_is_friend && !_is_deathblow && weapon.expend_mp > 0)
		{
			int mp = SkillManager.instance.UseMpDown(weapon.expend_mp);
			if (PlayerManager.MpCurrent >= mp)
			{
				PlayerManager.instance.SetMpExpend(mp);
			}
			else
			{
				Window_Log.Add(StringTable.BATTLE_PLAYER_MP_EMPTY);
				is_magic = false;
			}
		}

		float atk = is_magic ? _status.mat : _status.atk;
		float def = is_magic ? _enemy.mdf + _enemy.offset_mdf : _enemy.def + _enemy.offset_def;
		// For example, attack 100 against defence 50 gives 100 × 100 / 150 ≈ 66.7, and the random
		// spread turns that into roughly 60 to 73 before any multiplier.
		float dmg = BaseDamage(atk, def);

		// 安心・ピンチ補正スキル
		dmg *= 1f + SkillManager.instance.ComplacentPercentUp(_is_friend);

		// ターゲットカーソルの倍率 (フレンドはフレンドの倍率)
		dmg *= _is_friend ? UiMainGame.Instance.target_cursor.GetFriendCursorCenter() : UiMainGame.Instance.target_cursor.GetCursorCenter();

		// 属性: 有利なら属性スキルが上乗せ
		if (weapon != null)
		{
			float mag = ElementMag(weapon.element, _enemy.element);
			if (mag > 1f) mag += SkillManager.instance.ElementDamageUpSkill(_is_friend);
			dmg *= mag;
		}

		// Set on every call and left false for a deathblow or when no weapon is given; a weapon
		// critical of 20 means a 20% chance.
		IsCritical = !_is_deathblow && weapon != null && Random.value < weapon.critical / 100f;
		if (IsCritical) dmg *= CRITICAL_MAG;
		if (_is_deathblow) dmg *= DEATHBLOW_MAG;

		// Flooring can reach zero on weak hits, so the result is raised to at least 1.
		return Mathf.Max(1, Mathf.FloorToInt(dmg));
	}

	/// <summary>
	/// 受けるダメージ (敵の攻撃 - デバフ と プレイヤーの防御)
	/// </summary>
	public static int DamagePlayer(Status_Player _status, BattleEnemyData _enemy)
	{
		float dmg = BaseDamage(_enemy.atk + _enemy.offset_atk, _status.def);
		if (Random.value < _enemy.critical / 100f) dmg *= CRITICAL_MAG;
		return Mathf.Max(1, Mathf.FloorToInt(dmg));
	}

	private static float BaseDamage(float _atk, float _def)
	{
		// Attack is kept at 1 or more and defence at 0 or more, so the divisor is never zero and
		// the base never exceeds attack times the spread.
		_atk = Mathf.Max(1f, _atk);
		_def = Mathf.Max(0f, _def);
		return _atk * _atk / (_atk + _def) * Random.Range(RANDOM_MIN, RANDOM_MAX);
	}

	// 炎 > 風 > 水 > 炎、光と闇は互いに有利
	private static float ElementMag(ExcelData_Item.Element _attack, ExcelData_Enemy.Element _target)
	{
		int a = (int)_attack;
		int t = (int)_target;
		if (a == (int)ExcelData_Item.Element.NORMAL || t == (int)ExcelData_Enemy.Element.NORMAL) return 1f;
		if ((a == (int)ExcelData_Item.Element.DARK && t == (int)ExcelData_Enemy.Element.LIGHT)
			|| (a == (int)ExcelData_Item.Element.LIGHT && t == (int)ExcelData_Enemy.Element.DARK)) return ELEMENT_STRONG;
		// Any pair left here that has a value above WIND, such as dark against fire or dark
		// against dark, is neutral.
		if (a > (int)ExcelData_Item.Element.WIND || t > (int)ExcelData_Enemy.Element.WIND) return 1f;
		// FIRE 1, WATER 2, WIND 3: 1 は 3 に、3 は 2 に、2 は 1 に強い
		if (t == (a == 1 ? 3 : a - 1)) return ELEMENT_STRONG;
		// For example, attacker 3 against target 1: the first test needs target 2 and fails, and
		// the second finds 3, giving 0.75.
		if (a == (t == 1 ? 3 : t - 1)) return ELEMENT_WEAK;
		return 1f;
	}

	// 暗闇でも攻撃が当たるか
	public static bool IsBlightnessHit()
	{
		return Random.value < AILMENT_PER;
	}

	// 麻痺でも動けるか
	public static bool IsParalysisHit()
	{
		return Random.value < AILMENT_PER;
	}

	// 混乱で自分を攻撃するか
	public static bool IsAttackMe()
	{
		return Random.value < AILMENT_PER;
	}

	public static int PoisonDamageCalc(int _max_hp)
	{
		// For example, 250 max HP gives floor(2.5) = 2, and anything below 100 HP rounds to zero
		// and is raised to 1.
		return Mathf.Max(1, Mathf.FloorToInt(_max_hp * POISON_PER));
	}

	// 状態異常 (GetStatusAilmentIndex) が治り始めるまでのターン数
	public static int GetAilmentCureTurn(int _ailment_no)
	{
		// The argument is ignored, so every ailment waits the same number of turns.
		return CURE_TURN;
	}

	public static bool IsCureRandom(int _ailment_no)
	{
		return Random.value < CURE_PER;
	}

	// 戦闘が終わってもターン数を持ち越す状態異常 (毒・呪い)
	public static bool isBattleEndRelease(int _ailment_no)
	{
		return _ailment_no == BattleManager.GetStatusAilmentIndex(BattleManager.StatusAilment.Poison)
			|| _ailment_no == BattleManager.GetStatusAilmentIndex(BattleManager.StatusAilment.Curse);
	}
}
