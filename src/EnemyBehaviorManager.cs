/*
 * Runs the enemy's turn in battle, first checking whether the enemy's own ailment uses up the turn
 * and then choosing and playing one action. IsAilmentBehavior handles the enemy's ailments.
 * AttackOfBrunch branches on the enemy's act_type, using random rolls and the shared cooltime and
 * power-charge values on BattleManager, and falls back to a normal attack with a hit roll. Each
 * chosen action is a coroutine that animates the enemy root through iTween, writes to the battle
 * log and applies its effect through PlayerManager or EnemyManager. It then finishes with
 * BattleManager.ActionEnemyAttackEnd(true) or, for escapes, RunAwayEnd. The deciding methods
 * return as soon as they start a coroutine, so the turn only moves on when that coroutine reaches
 * its end call.
 */
using UnityEngine;
using System.Collections;
using CommonLib;
using System.Collections.Generic;

/// <summary>
/// Derives from the project's Singleton base; the StartCoroutine calls below mean it must be a
/// MonoBehaviour in the scene.
/// </summary>
public class EnemyBehaviorManager : Singleton<EnemyBehaviorManager>
{
	#region 定数定義

	//状態異常攻撃を仕掛けてくる確率
	public const float STATUS_AILMENT_PER = 0.30f;

	//謎のダンス（SP削り）を仕掛けてくる確率
	public const float MYSTERY_STEP_PER = 0.40f;

	//敵が待機する確率
	public const float WAIT_TURN_PER = 0.20f;

	//2回攻撃を行う確率
	public const float TOW_ATTACK_PER = 0.50f;

	//行動タイプが状態異常時のクールタイムオフセット値
	private const int STATUS_COOLTIME_OFFSET = 2;

	#endregion

	/// <summary>エネミーが対そう状態異常時行動の処理を行うか判定する</summary>
	public bool IsAilmentBehavior()
	{
		//睡眠時は問答無用
		if (EnemyManager.Instance.IsStatusAilment(BattleManager.StatusAilment.Sleep))
		{
            // Sleep always uses up the turn: the enemy's name plus the sleep message is logged,
            // the turn ends, and no other ailment is checked.
            Window_Log.Add(EnemyManager.Data.name + StringTable.BATTLE_PLAYER_SLEEP_STATE);
			BattleManager.Instance.ActionEnemyAttackEnd(true);

			return true;
		}

        //麻痺の場合はランダム値で状態異常を受けているか判定
		if (EnemyManager.Instance.IsStatusAilment(BattleManager.StatusAilment.Paralysis))
        {
            // A paralyzed enemy loses its turn only when IsParalysisHit returns false. When it
            // returns true the enemy acts normally, and because of the else-if chain, confusion
            // and blindness are not checked at all in that case.
            if (!BattleCalc.IsParalysisHit())
            {
                Window_Log.Add(EnemyManager.Data.name + StringTable.BATTLE_PLAYER_NOTHIT);
				BattleManager.Instance.ActionEnemyAttackEnd(true);

				return true;
            }
        }
        //混乱は攻撃処理を行うためここでラグを作っている攻撃処理に移ることで実現している
        else if (EnemyManager.Instance.IsStatusAilment(BattleManager.StatusAilment.Confusion))
        {
            Window_Log.Add(EnemyManager.Data.name + StringTable.BATTLE_PLAYER_CONFUSION_STATE);
            // SetRandomVal is called before the self-hit check, the same way IsMysteryStep and
            // IsTurnWait call it before their rolls.
            EnemyManager.instance.SetRandomVal();

            //自分を攻撃してしまう
            if (BattleCalc.IsAttackMe())
            {
                Window_Log.Add(EnemyManager.Data.name + StringTable.BATTLE_PLAYER_ATTACKME);

                //ダメージ=HP一部
                var dmg = Mathf.FloorToInt(PlayerManager.BaseStatus.atk / 10.0f);
                EnemyManager.Instance.SetDamage(dmg);
                // The shake runs as its own coroutine, so the turn-end call on the next line does
                // not wait for it.
                StartCoroutine(EnemyManager.Instance._Shake());

				BattleManager.Instance.ActionEnemyAttackEnd(true);

				return true;
            }
        }
        //暗黙はPCが攻撃を行うためここでラグを作っている
        else if (EnemyManager.Instance.IsStatusAilment(BattleManager.StatusAilment.Blindness))
        {
            //同時に判定を行う暗黙の場合特殊処理
            if (BattleCalc.IsBlightnessHit())
            {
                // Unlike the other branches, this one does not call ActionEnemyAttackEnd itself.
                // It passes the turn to EnemyManager.AttackMiss and still returns true so the
                // enemy takes no action.
                EnemyManager.Instance.AttackMiss();
                return true;
            }
        }

        // A false result means no ailment took the turn. This includes a paralyzed enemy that
        // passed its roll and a confused enemy that did not hit itself.
        return false;   //処理を行う必要なし
    }

    /// <summary>
    /// エネミーの行動判定
    /// </summary>
    public void AttackOfBrunch()
	{
		// Stays 1 for every action except a successful TOW_ATTACK roll, and only the normal-attack
		// path at the end reads it.
		var attack_num = 1;

		// Every decision starts with this call. Only the ailment branches below replace it with a
		// positive cooltime, which IsAilmentAttack later checks through Cooltime_Count.
		BattleManager.instance.SetCoolTime(-1);

        // Each case either starts its coroutine and returns, or breaks out to the normal attack at
        // the bottom. So a failed roll in any optional case still gives the player a regular
        // attack.
        switch (EnemyManager.Data.act_type)
		{
#region アイテムドロップ
			// The drop action always happens. Nothing is rolled, and the normal attack is never
			// reached.
			case ExcelData_Enemy.ActionType.ITEM_DROP:
                StartCoroutine (_PresentRunAway());
                // Runs after the coroutine is started. The coroutine's first yield comes before
                // anything that reads the random value.
                EnemyManager.instance.SetRandomVal();
                
                // ムニムニに逃げられたアチーブメントチェック
                AchievementManager.AddAchievementData(AchievementManager.Type.Munimuni, 1);
				return;
#endregion

#region 回復
			case ExcelData_Enemy.ActionType.RECOVERY:
				// Recovery-and-escape is also unconditional. The coroutine ends the battle through
				// RunAwayEnd instead of ending the turn.
				StartCoroutine(_RecoveryRunAway());
				return;
#endregion

#region 毒攻撃
			case ExcelData_Enemy.ActionType.POISON_ATTACK:
				// Poison is inflicted only if the player is not already poisoned, no cooltime
				// remains and the 30% roll passes. Otherwise the enemy makes a normal attack.
				if (IsAilmentAttack(BattleManager.StatusAilment.Poison))
				{
					StartCoroutine(_AttackPoison());

					// The cooltime equals the ailment's index plus 2. If GetStatusAilmentIndex
					// returned 1, the cooltime would be 3.
					var cooltime = BattleManager.GetStatusAilmentIndex(BattleManager.StatusAilment.Poison) + STATUS_COOLTIME_OFFSET;
					BattleManager.instance.SetCoolTime(cooltime);
					return;
				}

				break;
#endregion

#region 麻痺攻撃
			case ExcelData_Enemy.ActionType.PARALYSIS:
				// Same rule as poison: no existing paralysis, no remaining cooltime and a 30%
				// roll.
				if (IsAilmentAttack(BattleManager.StatusAilment.Paralysis))
				{
					StartCoroutine(_AttackParalysis());

					var cooltime = BattleManager.GetStatusAilmentIndex(BattleManager.StatusAilment.Paralysis) + STATUS_COOLTIME_OFFSET;
					BattleManager.instance.SetCoolTime(cooltime);
					return;
				}

				break;
#endregion

#region 眠り攻撃
			case ExcelData_Enemy.ActionType.SLEEP:
                // Same three conditions, checked against the player's sleep status.
                if (IsAilmentAttack(BattleManager.StatusAilment.Sleep))
                {
                    StartCoroutine(_AttackSleep());

                    var cooltime = BattleManager.GetStatusAilmentIndex(BattleManager.StatusAilment.Sleep) + STATUS_COOLTIME_OFFSET;
                    BattleManager.instance.SetCoolTime(cooltime);
					return;
                }

                break;
#endregion

#region 混乱攻撃
			case ExcelData_Enemy.ActionType.CONFUSION:
                // Same three conditions, checked against the player's confusion status.
                if (IsAilmentAttack(BattleManager.StatusAilment.Confusion))
                {
                    StartCoroutine(_AttackConfusion());

                    var cooltime = BattleManager.GetStatusAilmentIndex(BattleManager.StatusAilment.Confusion) + STATUS_COOLTIME_OFFSET;
                    BattleManager.instance.SetCoolTime(cooltime);
                    return;
                }

                break;
#endregion

#region 暗黒攻撃
			case ExcelData_Enemy.ActionType.BLIGHTNESS:
                // Same three conditions, checked against the player's blindness status.
                if (IsAilmentAttack(BattleManager.StatusAilment.Blindness))
                {
                    StartCoroutine(_AttackBlightness());

                    var cooltime = BattleManager.GetStatusAilmentIndex(BattleManager.StatusAilment.Blindness) + STATUS_COOLTIME_OFFSET;
                    BattleManager.instance.SetCoolTime(cooltime);
                    return;
                }

                break;
#endregion

#region 連続攻撃
			case ExcelData_Enemy.ActionType.TOW_ATTACK:

                // This uses Unity's own Random.value, not EnemyManager's Ran_Percent. With a value
                // of 0.5 or more the enemy still attacks, but only once.
                if (UnityEngine.Random.value < TOW_ATTACK_PER)
                {
					// The message is logged at decision time, before the hit roll below. So a
					// double attack can be announced and then miss.
					Window_Log.Add(StringTable.BATTLE_ENEMY_CONTINUATION.Replace("<enemy>", EnemyManager.Data.name));
                    // _Attack reduces each later hit: with two hits the multipliers are 1.0 and
                    // 0.5.
                    attack_num = 2;
                }

                break;
#endregion

#region パワーためる
			case ExcelData_Enemy.ActionType.CHAGE_POWER:
                // Used only when nothing is stored yet. A value above 0.5 charges; otherwise the
                // enemy attacks normally.
                var per = 0.5f;
                // Any stored charge forces a release on this turn, so charging and releasing
                // alternate whenever the charge roll succeeds.
                var isRelease = (BattleManager.instance.Power_Charge > 0);

                // The !isRelease test repeats what the left side already rules out, so this is
                // true either when a charge is stored or when the roll exceeds 0.5.
                if(isRelease || (!isRelease && UnityEngine.Random.value > per))
                {
                    StartCoroutine(Enemy_Power_Charge(isRelease));
                    return;
                }

                break;
#endregion

#region ムニムニ攻撃（SP削り判定）
			case ExcelData_Enemy.ActionType.SPECIAL_DOWN:
                
                // The gauge drain runs when the roll is below 0.40, about 40% of the time. A roll
                // of 0.40 or higher falls through to a normal attack.
                if (IsMysteryStep())
				{
					// The gauge drain does no HP damage and skips the hit roll.
					StartCoroutine(_SpecialGageDown());
					return;
				}

				break;
#endregion

#region ターン待機
			case ExcelData_Enemy.ActionType.TURN_WAIT:

				// Waits with a 20% chance after a fresh SetRandomVal; otherwise the enemy attacks
				// normally.
				if(IsTurnWait())
				{
					StartCoroutine(_WaitTurn());
					return;
				}

				break;
#endregion
#region 回復

			case ExcelData_Enemy.ActionType.SELF_RECOVERY:

                // No random roll here; the decision depends only on the enemy's HP and its
                // IsRecovery flag.
                if (IsSelfRecovery())
                {
                    StartCoroutine(_SelfRecovery());
					return;
                }

				break;
#endregion

			// Action types without a case of their own go straight to the normal attack.
			default:
				break;
        }

		#region 通常攻撃

		//エネミーの命中率判定
		if ((EnemyManager.Data.dex / 100.0f) < EnemyManager.instance.Ran_Percent)
		{
			//判定の為に生成された値を削除しておく。
			EnemyManager.instance.SetRandomVal();

            // A miss animates and logs, but does no damage. The extra hit from a double attack is
            // lost as well.
            StartCoroutine(_EnemyMiss());
            
			return;
		}
        // A single hit roll covers all hits in the attack. After it passes, no hit is checked
        // again.
        StartCoroutine(_Attack(attack_num));

        return;
		#endregion
	}



    /// <summary>エネミーが行う状態異常攻撃するか判定</summary>
	public bool IsAilmentAttack(BattleManager.StatusAilment _add_ailment)
	{
		// Debug output of the player's current status for the ailment being tried.
		Debug.Log("状態異常にかかっているか" + PlayerManager.instance.IsStatusAilment(_add_ailment));

		// All three must hold: the player lacks the ailment, the cooltime has run out, and
		// Ran_Percent is below 0.30. Ran_Percent is read as it stands, with no SetRandomVal before
		// it as in IsMysteryStep and IsTurnWait.
		var ret = (
				false == PlayerManager.instance.IsStatusAilment(_add_ailment) &&
				BattleManager.instance.Cooltime_Count <= 0 &&
          		EnemyManager.instance.Ran_Percent < STATUS_AILMENT_PER
      		);

		Debug.Log("攻撃するか" + ret);

		return ret;
	}

    /// <summary>エネミーがムニムニステップするか判定する</summary>
	public bool IsMysteryStep()
	{
		//テーブル判定の為に生成された値を削除しておく。
		EnemyManager.instance.SetRandomVal();

		// The value read here is the one left after the SetRandomVal call above.
		return EnemyManager.instance.Ran_Percent < MYSTERY_STEP_PER;
	}

	/// <summary>自己回復を行うか判定</summary>
	public bool IsSelfRecovery()
	{
		// Half of Hp_Max is the threshold. With Hp_Max 100, the enemy recovers at 49 HP but not at
		// 50, and never while IsRecovery is already true.
		return (EnemyManager.instance.Hp_Current < EnemyManager.instance.Hp_Max / 2 &&
				false == EnemyManager.instance.IsRecovery);
	}

	/// <summary>ターン待機するか判定する</summary>
	public bool IsTurnWait()
	{
		//ランダム判定を行っておく
		EnemyManager.instance.SetRandomVal();

		// A Ran_Percent of 0.1 waits; 0.2 or more does not.
		return EnemyManager.instance.Ran_Percent < WAIT_TURN_PER;
	}

	/// <summary>プレゼント渡して逃走</summary>
	IEnumerator _PresentRunAway()
	{
		//逃げる前に止める
        iTween.Stop(EnemyManager.instance.obj_root_enemy.gameObject);

        // WAIT_TURN_PER is used here only as a 0.2-second pause.
        yield return new WaitForSeconds(WAIT_TURN_PER);

        // The gift message is logged after the enemy's float tween is stopped and before the enemy
        // moves.
        Window_Log.Add(EnemyManager.Data.name + StringTable.BATTLE_PRESENT_GIVE);

        yield return new WaitForSeconds(0.5f);

        // Reads the local position so the exit tween, which sets islocal, moves 20 units up from
        // where the enemy stands now.
        var pos = EnemyManager.instance.obj_root_enemy.LocalPos();
        iTween.MoveTo(
            EnemyManager.instance.obj_root_enemy,
            iTween.Hash(
                "islocal", true,
                "y", pos.y + 20,
                "time", 0.5f,
                "easetype", iTween.EaseType.easeInOutQuint
            )
        );

        //敵逃げた
        EnemyManager.instance.SetEscape();

        // Pauses 0.4 seconds, the value of MYSTERY_STEP_PER, while the 0.5-second exit tween is
        // still playing.
        yield return new WaitForSeconds(MYSTERY_STEP_PER);

        //報酬取得
        MainGameManager.Instance.SetDrop();
        // Ends the battle through the escape path. ActionEnemyAttackEnd is not called here.
        BattleManager.instance.RunAwayEnd();
    }

    /// <summary>ターン待機する</summary>
	IEnumerator _WaitTurn()
	{
		//ちょっとデカくする
        iTween.ScaleTo(EnemyManager.instance.obj_root_enemy.gameObject, iTween.Hash(
            "x", EnemyManager.instance.ScaleEnemy * 1.0f,
            "y", EnemyManager.instance.ScaleEnemy * 1.0f,
            "easetype", iTween.EaseType.linear,
            "time", 1.0f));


		// The scale tween runs for 1 second, but this coroutine does not wait for it to finish
		// before logging.
		yield return new WaitForSeconds(WAIT_TURN_PER);

		// Puts the enemy's name in place of the <enemy> placeholder in the wait message.
		Window_Log.Add(StringTable.BATTLE_ENEMY_TURN_WAIT.Replace("<enemy>", EnemyManager.Data.name));

		yield return new WaitForSeconds(0.8f);

		//これを呼ぶことで次の行動へ移れる
		BattleManager.Instance.ActionEnemyAttackEnd(true);
	}

	/// <summary>逃走</summary>
	IEnumerator _AttackRunAway()
	{
		//行動する前に浮かんでいたら止める
		iTween.Stop(EnemyManager.instance.obj_root_enemy.gameObject);

		// Sets the scale to 90% and then tweens it to 110% over 0.1 seconds. This quick squash and
		// stretch is the lunge used by the attack coroutines.
		EnemyManager.instance.obj_root_enemy.transform.SetLocalScale( new Vector3(EnemyManager.instance.ScaleEnemy * 0.9f, EnemyManager.instance.ScaleEnemy * 0.9f, 1.0f));
		iTween.ScaleTo(EnemyManager.instance.obj_root_enemy.gameObject, iTween.Hash(
			"x", EnemyManager.instance.ScaleEnemy * 1.1f,
			"y", EnemyManager.instance.ScaleEnemy * 1.1f,
			"easetype", iTween.EaseType.easeOutCubic,
			"time", 0.1f));
		yield return new WaitForSeconds(0.15f);
		// Snaps back to the base scale once the 0.15-second wait has covered the 0.1-second tween.
		EnemyManager.instance.obj_root_enemy.transform.SetLocalScale( new Vector3(EnemyManager.instance.ScaleEnemy, EnemyManager.instance.ScaleEnemy, 1.0f));

		// The damage comes straight from BattleCalc.DamagePlayer, with no multiplier and none of
		// the skill-display calls that PlayerDamage makes.
		var dmg = BattleCalc.DamagePlayer(PlayerManager.EquipStatus, EnemyManager.Data);

		yield return new WaitForSeconds(0.15f);

		//ダメージ処理
		PlayerManager.Instance.SetDamage(dmg);

		yield return new WaitForSeconds(MYSTERY_STEP_PER);

		// The enemy's position is taken after the lunge, so the enemy rises from where it stands.
		var pos = EnemyManager.instance.obj_root_enemy.LocalPos();
		iTween.MoveTo(
			EnemyManager.instance.obj_root_enemy,
			iTween.Hash(
				"islocal", true,
				"y", pos.y + 20,
				"time", 0.5f,
				"easetype", iTween.EaseType.easeInOutQuint
			)
		);

		//敵逃げた
		EnemyManager.instance.SetEscape();

		yield return new WaitForSeconds(0.5f);

		// The escape message is logged after the exit tween has had 0.5 seconds to play.
		Window_Log.Add(EnemyManager.Data.name +StringTable.BATTLE_ENEMY_ESCAPE);

		//MainGameManageではダメージ処理を実行しているので、本当にダメージを受けたかの判定ができるようにする
		yield return new WaitForSeconds(WAIT_TURN_PER);

		// Like the other escapes, this one closes through RunAwayEnd.
		BattleManager.instance.RunAwayEnd();
	}

	/// <summary>回復して逃走</summary>
	IEnumerator _RecoveryRunAway()
	{
		//回復するHPの割合を指定
		float CURE_HP_PERCENT = 0.1f;

        //行動する前に浮かんでいたら止める
        iTween.Stop(EnemyManager.instance.obj_root_enemy.gameObject);

        // Same lunge as the attack coroutines, played before the recovery.
        EnemyManager.instance.obj_root_enemy.transform.SetLocalScale(new Vector3(EnemyManager.instance.ScaleEnemy * 0.9f, EnemyManager.instance.ScaleEnemy * 0.9f, 1.0f));
        iTween.ScaleTo(EnemyManager.instance.obj_root_enemy.gameObject, iTween.Hash(
            "x", EnemyManager.instance.ScaleEnemy * 1.1f,
            "y", EnemyManager.instance.ScaleEnemy * 1.1f,
            "easetype", iTween.EaseType.easeOutCubic,
            "time", 0.1f));
        yield return new WaitForSeconds(0.15f);
        // Restores the base scale after the lunge.
        EnemyManager.instance.obj_root_enemy.transform.SetLocalScale(new Vector3(EnemyManager.instance.ScaleEnemy, EnemyManager.instance.ScaleEnemy, 1.0f));

        //回復量は最大値*パーセント
        var cure = Mathf.FloorToInt(PlayerManager.BaseStatus.hp * CURE_HP_PERCENT);

        yield return new WaitForSeconds(0.15f);
        // The second argument to SetRecovery is 0.
        PlayerManager.instance.SetRecovery(cure, 0);

        // Pauses 0.4 seconds between the heal and the enemy's exit.
        yield return new WaitForSeconds(MYSTERY_STEP_PER);

        // The enemy's current local position, the starting point for the 20-unit rise.
        var pos = EnemyManager.instance.obj_root_enemy.LocalPos();
        iTween.MoveTo(
            EnemyManager.instance.obj_root_enemy,
            iTween.Hash(
                "islocal", true,
                "y", pos.y + 20,
                "time", 0.5f,
                "easetype", iTween.EaseType.easeInOutQuint
            )
        );

        //敵逃げた
        EnemyManager.Instance.SetEscape();

        // Lets the 0.5-second exit tween finish before the recovery message.
        yield return new WaitForSeconds(0.5f);
        // The recovery message is logged after the heal has already been applied.
        Window_Log.Add(EnemyManager.Data.name + StringTable.BATTLE_ENEMY_RECOVERY);
        //MainGameManageではダメージ処理を実行しているので、本当にダメージを受けたかの判定ができるようにする
        yield return new WaitForSeconds(WAIT_TURN_PER);

        // Closes through RunAwayEnd, like the other escapes.
        BattleManager.instance.RunAwayEnd();
    }

	/// <summary>エネミーが行動を失敗した時</summary>
	IEnumerator _EnemyMiss()
	{
		// Stops any running tween so that the scale set on the next line is not overwritten.
		iTween.Stop(EnemyManager.instance.obj_root_enemy.gameObject);

        // The same lunge as a real attack, so a miss looks like a swing that does not connect.
        EnemyManager.instance.obj_root_enemy.transform.SetLocalScale( new Vector3(EnemyManager.instance.ScaleEnemy * 0.9f, EnemyManager.instance.ScaleEnemy * 0.9f, 1.0f));
        iTween.ScaleTo(EnemyManager.instance.obj_root_enemy.gameObject, iTween.Hash(
            "x", EnemyManager.instance.ScaleEnemy * 1.1f,
            "y", EnemyManager.instance.ScaleEnemy * 1.1f,
            "easetype", iTween.EaseType.easeOutCubic,
            "time", 0.1f));
		
		// A 0.15-second wait covers the 0.1-second stretch tween.
		yield return new WaitForSeconds(0.15f);
		// Restores the base scale before the message is logged.
		EnemyManager.instance.obj_root_enemy.transform.SetLocalScale( new Vector3(EnemyManager.instance.ScaleEnemy, EnemyManager.instance.ScaleEnemy, 1.0f));

		// Uses the same not-hit message as the paralysis skip in IsAilmentBehavior.
		Window_Log.Add(EnemyManager.Data.name + StringTable.BATTLE_PLAYER_NOTHIT);

		// Ends the turn at once; a miss has no closing pause.
		BattleManager.Instance.ActionEnemyAttackEnd(true);
	}

    /// <summary>戦闘での行動作成</summary>
    /// <param name="_attack_num">攻撃回数</param>
    /// <param name="_attack_mag">攻撃倍率</param>
    IEnumerator _Attack(int _attack_num = 1, float _attack_mag = 1.0f)
    {
        //行動する前に浮かんでいたら止める
        for (var i = 0; i < _attack_num; ++i)
        {
            // Stopping tweens on each pass keeps the lunge of one hit from fighting the tweens of
            // the hit before.
            iTween.Stop(EnemyManager.instance.obj_root_enemy.gameObject);

            // Each hit replays the 90% to 110% lunge.
            EnemyManager.instance.obj_root_enemy.transform.SetLocalScale(new Vector3(EnemyManager.instance.ScaleEnemy * 0.9f, EnemyManager.instance.ScaleEnemy * 0.9f, 1.0f));
            iTween.ScaleTo(EnemyManager.instance.obj_root_enemy.gameObject, iTween.Hash(
                "x", EnemyManager.instance.ScaleEnemy * 1.1f,
                "y", EnemyManager.instance.ScaleEnemy * 1.1f,
                "easetype", iTween.EaseType.easeOutCubic,
                "time", 0.1f));
            // Waits out the 0.1-second stretch before restoring the scale.
            yield return new WaitForSeconds(0.15f);
            // Restores the base scale after each hit's lunge.
            EnemyManager.instance.obj_root_enemy.transform.SetLocalScale(new Vector3(EnemyManager.instance.ScaleEnemy, EnemyManager.instance.ScaleEnemy, 1.0f));

            // A short pause between the end of the lunge and the damage.
            yield return new WaitForSeconds(0.15f);
            // The multiplier shrinks with each hit: hit i gets _attack_mag / (i + 1). With the
            // default 1.0 and two hits that is 1.0 and 0.5, so 1.5 times a single hit in total.
            PlayerDamage(_attack_mag / (i + 1));

            // A 0.1-second gap before the next hit or the closing wait.
            yield return new WaitForSeconds(0.10f);
        }

        // One closing pause after all hits, before the turn is handed back.
        yield return new WaitForSeconds(MYSTERY_STEP_PER);

        //これを呼ぶことで実行者交代になる
        BattleManager.Instance.ActionEnemyAttackEnd(true);
    }

    /// <summary>エネミーのパワーを溜める処理</summary>
    IEnumerator Enemy_Power_Charge(bool isRelease = false)
    {
        // isRelease comes from AttackOfBrunch and is true when BattleManager already holds a
        // charge.
        if(isRelease)
        {
            // Shrinks to 90% over 0.3 seconds; STATUS_AILMENT_PER is used here only as a duration.
            iTween.ScaleTo(EnemyManager.instance.obj_root_enemy.gameObject, iTween.Hash(
                                "x", EnemyManager.instance.ScaleEnemy * 0.9f,
                                "y", EnemyManager.instance.ScaleEnemy * 0.9f,
                                "easetype", iTween.EaseType.easeInOutQuint, "time", STATUS_AILMENT_PER));

            // Waits 0.6 seconds, longer than the 0.3-second shrink, before the burst.
            yield return new WaitForSeconds(0.6f);

            // Puts the enemy's name into the release message.
            Window_Log.Add(StringTable.BATTLE_ENEMY_POWER_RELEASE.Replace("<enemy>", EnemyManager.Data.name));

            // Shake and scale-back start together, and both last 0.4 seconds.
            iTween.ShakeScale(EnemyManager.instance.obj_root_enemy.gameObject, iTween.Hash(
                                "x", EnemyManager.instance.ScaleEnemy * 0.5f,
                                "y", EnemyManager.instance.ScaleEnemy * 0.5f,
                                "easetype", iTween.EaseType.easeOutBounce, "time", MYSTERY_STEP_PER));

            // Returns the enemy to its base scale while the shake plays.
            iTween.ScaleTo(EnemyManager.instance.obj_root_enemy.gameObject, iTween.Hash(
                "x", EnemyManager.instance.ScaleEnemy * 1.0f,
                "y", EnemyManager.instance.ScaleEnemy * 1.0f,
                "easetype", iTween.EaseType.easeOutBounce, "time", MYSTERY_STEP_PER));

            // The stored charge is used as the damage multiplier. If Power_Charge is 2.5, a base
            // hit of 40 becomes 100. No hit roll is made for this attack.
            PlayerDamage(BattleManager.instance.Power_Charge);    //ダメージ

            // Must come after the damage, since PlayerDamage reads nothing stored but the line
            // above passes the value in first. Once it is cleared, the next CHAGE_POWER turn rolls
            // again.
            BattleManager.instance.ResetPowerCharge();  //ためた値を削除する

            // Waits 0.4 seconds before handing back the turn.
            yield return new WaitForSeconds(MYSTERY_STEP_PER);

            // The release ends the enemy's turn like a normal attack.
            BattleManager.Instance.ActionEnemyAttackEnd(true);
        }
        else
        {
            // Stores 2.5 as the charge through SetPowerCharge. A stored value above 0 forces a
            // release on the next CHAGE_POWER turn.
            BattleManager.instance.SetPowerCharge(2.5f);   //ためる

            // The charge message is logged as soon as the value is stored.
            Window_Log.Add(StringTable.BATTLE_ENEMY_POWER_CHARGE.Replace("<enemy>", EnemyManager.Data.name));

            // Shrinks to 90% over 0.3 seconds as the charge starts.
            iTween.ScaleTo(EnemyManager.instance.obj_root_enemy.gameObject, iTween.Hash(
                                "x", EnemyManager.instance.ScaleEnemy * 0.9f,
                                "y", EnemyManager.instance.ScaleEnemy * 0.9f,
                                "easetype", iTween.EaseType.easeInOutQuint, "time", STATUS_AILMENT_PER));

            // Waits until the 0.3-second shrink is done.
            yield return new WaitForSeconds(0.5f);

            // Grows back linearly to the base scale.
            iTween.ScaleTo(EnemyManager.instance.obj_root_enemy.gameObject, iTween.Hash(
                "x", EnemyManager.instance.ScaleEnemy * 1.0f,
                "y", EnemyManager.instance.ScaleEnemy * 1.0f,
                "easetype", iTween.EaseType.linear, "time", STATUS_AILMENT_PER));

            // Pauses 0.4 seconds after the grow-back starts.
            yield return new WaitForSeconds(MYSTERY_STEP_PER);
            
            // A charging turn does no damage and just ends the turn.
            BattleManager.Instance.ActionEnemyAttackEnd(true);
        }
    }

    /// <summary>プレイヤダメージ処理</summary>
    public void PlayerDamage(float _attack_mag)
    {
        // The base damage comes from the player's equipped stats and the enemy's table data.
        var dmg = BattleCalc.DamagePlayer(PlayerManager.EquipStatus, EnemyManager.Data);    //プレイヤダメージ計算

        // The cast to int cuts off the fraction. For example, 37 × 1.5 = 55.5 becomes 55, and a
        // multiplier of 0.5 on 1 base damage gives 0.
        dmg = (int)(dmg * _attack_mag); //倍率代入

        // Applied through PlayerManager before the skill logs, so those logs run after the damage.
        PlayerManager.Instance.SetDamage(dmg);

        //スキル離脱時
        SkillManager.instance.SkillDisplay(ExcelData_Skill.LogDisplayTiming.Damage);
        // Runs the Damage log timing for both the player's skills and the ally's skills on every
        // hit, including each hit of a double attack.
        SkillManager.instance.SkillDisplayFriend(ExcelData_Skill.LogDisplayTiming.Damage);
    }

	/// <summary>SP削りを行うル</summary>
	IEnumerator _SpecialGageDown()
	{
		// Both origins are taken once, at the start, so the final tweens can return the enemy and
		// its shadow exactly to them.
		var pos = EnemyManager.instance.obj_root_enemy.gameObject.LocalPos();
		var shadowPos = EnemyManager.instance.obj_root_shadow.gameObject.LocalPos();

		// The distance of the side step in local units. The same offset is used for enemy and
		// shadow so the shadow stays under the enemy.
		var dis = 1.2f;

		// Step right by 1.2 over 0.2 seconds.
		iTween.MoveTo(
			EnemyManager.instance.obj_root_enemy.gameObject,
			iTween.Hash(
                "x", pos.x + dis,
				"time", WAIT_TURN_PER,
				"easetype", iTween.EaseType.easeInOutExpo,
				"islocal", true
			)
		);

        // Moves the shadow the same 1.2 to the right, over the same time.
        iTween.MoveTo(
            EnemyManager.instance.obj_root_shadow,
            iTween.Hash(
                "x", shadowPos.x + dis,
                "time", WAIT_TURN_PER,
                "easetype", iTween.EaseType.easeInOutExpo,
                "islocal", true
            )
        );

		// Logs the dance message while the first step is still playing.
		Window_Log.Add(StringTable.BATTLE_ENEMY_MYSTERY_DANCE.Replace("<enemy>", EnemyManager.Data.name));

		// Waits out the 0.2-second step to the right.
		yield return new WaitForSeconds(WAIT_TURN_PER);

        //以下を追加、一応良い動きになりました。
        iTween.MoveTo(
            EnemyManager.instance.obj_root_enemy.gameObject,
            iTween.Hash(
                "x", pos.x - dis,
                "time", MYSTERY_STEP_PER,
                "easetype", iTween.EaseType.easeInOutExpo,
                "islocal", true
            )
        );

        // Moves the shadow to 1.2 left of its own origin.
        iTween.MoveTo(
            EnemyManager.instance.obj_root_shadow,
            iTween.Hash(
                "x", shadowPos.x - dis,
                "time", MYSTERY_STEP_PER,
                "easetype", iTween.EaseType.easeInOutExpo,
                "islocal", true
            )
        );

        // Waits for the left swing to finish before returning.
        yield return new WaitForSeconds(MYSTERY_STEP_PER);

        // Returns to the origin over 0.2 seconds.
        iTween.MoveTo(
            EnemyManager.instance.obj_root_enemy.gameObject,
            iTween.Hash(
                "x", pos.x,
                "time", WAIT_TURN_PER,
                "easetype", iTween.EaseType.easeInOutExpo,
                "islocal", true
            )
        );
        // Returns the shadow to its origin together with the enemy.
        iTween.MoveTo(
            EnemyManager.instance.obj_root_shadow,
            iTween.Hash(
                "x", shadowPos.x,
                "time", WAIT_TURN_PER,
                "easetype", iTween.EaseType.easeInOutExpo,
                "islocal", true
            )
        );

		//SPを削る
		PlayerManager.instance.DownWeponSp(1.0f, true);
				
		// A 0.4-second pause before the drain is reported.
		yield return new WaitForSeconds(MYSTERY_STEP_PER);

		// Logs a fixed message with no enemy name.
		Window_Log.Add(StringTable.BATTLE_DOWN_SP_GAGE);

		//これを呼ぶことで実行者交代になる
		BattleManager.Instance.ActionEnemyAttackEnd(true);
	}

	/// <summary>自己回復を行います</summary>
	IEnumerator _SelfRecovery()
	{
		// There is no animation here, only a 0.5-second pause before the message.
		yield return new WaitForSeconds(0.5f);

		// Puts the enemy's name into the self-recovery message.
		Window_Log.Add(StringTable.BATTLE_ENEMY_SELF_RECOVERY.Replace("<enemy>", EnemyManager.Data.name));

		// STATUS_AILMENT_PER is used here only as a 0.3-second pause.
		yield return new WaitForSeconds(STATUS_AILMENT_PER);

		// Heals half of the table hp value, not Hp_Max. For example, Data.hp 80 heals 40.
		EnemyManager.instance.SetRecovery(EnemyManager.Data.hp / 2);

		// A further 0.3-second pause after the heal.
		yield return new WaitForSeconds(STATUS_AILMENT_PER);

		// Hands the turn back once the heal is done.
		BattleManager.Instance.ActionEnemyAttackEnd(true);
	}

	/// <summary>プレイヤに毒状態異常を与える攻撃</summary>
	IEnumerator _AttackPoison()
	{
		// Debug output marking the poison attack.
		Debug.Log("毒攻撃");

		//行動する前に浮かんでいたら止める
		iTween.Stop(EnemyManager.instance.obj_root_enemy.gameObject);

		// Unlike the lunge in _Attack, this squash is not undone within this coroutine.
		EnemyManager.instance.obj_root_enemy.transform.SetLocalScale(new Vector3(EnemyManager.instance.ScaleEnemy * 0.9f, EnemyManager.instance.ScaleEnemy * 0.9f, 1.0f));
		// Tilts the enemy 10 degrees over 0.15 seconds. The second tween waits 0.15 seconds and
		// then brings it back to 0.
		iTween.RotateTo(EnemyManager.instance.obj_root_enemy.gameObject, iTween.Hash(
			"z", 10.0f,
			"time", 0.15f,
			"easetype", iTween.EaseType.easeOutQuart));
        // The tilt back to 0 degrees.
        iTween.RotateTo(EnemyManager.instance.obj_root_enemy.gameObject, iTween.Hash(
            "z", 0.0f,
            "time", 0.15f,
			"delay",0.15f,
            "easetype", iTween.EaseType.easeInQuart));

		// Matches the tilt-out, so the poison lands at the peak of the tilt.
		yield return new WaitForSeconds(0.15f);

		// No hit roll and no damage: the ailment is always applied once this coroutine runs.
		PlayerManager.instance.AddStatusAilment(BattleManager.StatusAilment.Poison);

		// Waits 0.4 seconds before handing back the turn.
		yield return new WaitForSeconds(MYSTERY_STEP_PER);

		// Ends the enemy's turn.
		BattleManager.Instance.ActionEnemyAttackEnd(true);
	}

    /// <summary>プレイヤに麻痺状態異常を与える攻撃</summary>
    IEnumerator _AttackParalysis()
    {
        //行動する前に浮かんでいたら止める
        iTween.Stop(EnemyManager.instance.obj_root_enemy.gameObject);

        // Squashes the enemy to 90% before the tilt.
        EnemyManager.instance.obj_root_enemy.transform.SetLocalScale(new Vector3(EnemyManager.instance.ScaleEnemy * 0.9f, EnemyManager.instance.ScaleEnemy * 0.9f, 1.0f));
        // Same timing as the poison attack, but tilts the other way, 30 degrees.
        iTween.RotateTo(EnemyManager.instance.obj_root_enemy.gameObject, iTween.Hash(
            "z", -30.0f,
            "time", 0.15f,
            "easetype", iTween.EaseType.easeOutQuart));
        // The tilt back to 0 degrees, after a 0.15-second delay.
        iTween.RotateTo(EnemyManager.instance.obj_root_enemy.gameObject, iTween.Hash(
            "z", 0.0f,
            "time", 0.15f,
            "delay", 0.15f,
            "easetype", iTween.EaseType.easeInQuart));

        // The paralysis lands at the peak of the tilt.
        yield return new WaitForSeconds(0.15f);

        // Applied with no hit roll, like the other ailment attacks.
        PlayerManager.instance.AddStatusAilment(BattleManager.StatusAilment.Paralysis);

        // Waits 0.4 seconds before handing back the turn.
        yield return new WaitForSeconds(MYSTERY_STEP_PER);

        // Ends the enemy's turn.
        BattleManager.Instance.ActionEnemyAttackEnd(true);
    }

    /// <summary>プレイヤに眠り状態異常を与える攻撃</summary>
    IEnumerator _AttackSleep()
    {
        // Debug output marking the sleep attack.
        Debug.Log("眠り攻撃");

        //行動する前に浮かんでいたら止める
        iTween.Stop(EnemyManager.instance.obj_root_enemy.gameObject);

        // Squashes the enemy to 90% before the sway.
        EnemyManager.instance.obj_root_enemy.transform.SetLocalScale(new Vector3(EnemyManager.instance.ScaleEnemy * 0.9f, EnemyManager.instance.ScaleEnemy * 0.9f, 1.0f));

        // Reads the scale just set on the line above.
        float scale_x = EnemyManager.instance.obj_root_enemy.transform.localScale.x;

        // Narrows only the x scale to 80% and then widens it back to 100%, with the second tween
        // delayed 0.15 seconds.
        iTween.ScaleTo(EnemyManager.instance.obj_root_enemy.gameObject, iTween.Hash(
            "x", EnemyManager.instance.ScaleEnemy * 0.8f,
            "time", 0.15f,
            "easetype", iTween.EaseType.easeOutQuart));
        // The widening tween back to 100%.
        iTween.ScaleTo(EnemyManager.instance.obj_root_enemy.gameObject, iTween.Hash(
            "x", EnemyManager.instance.ScaleEnemy * 1.0f,
            "time", 0.15f,
            "delay", 0.15f,
            "easetype", iTween.EaseType.easeInQuart));

        // The sleep lands at the narrowest point.
        yield return new WaitForSeconds(0.15f);

        // Applied with no hit roll.
        PlayerManager.instance.AddStatusAilment(BattleManager.StatusAilment.Sleep);

        // Waits 0.4 seconds before handing back the turn.
        yield return new WaitForSeconds(MYSTERY_STEP_PER);

        // Ends the enemy's turn.
        BattleManager.Instance.ActionEnemyAttackEnd(true);
    }

    /// <summary>プレイヤに混乱状態異常を与える攻撃</summary>
    IEnumerator _AttackConfusion()
    {
        // Debug output marking the confusion attack.
        Debug.Log("混乱攻撃");

        //行動する前に浮かんでいたら止める
        iTween.Stop(EnemyManager.instance.obj_root_enemy.gameObject);

        // Squashes the enemy to 90% before the hop.
        EnemyManager.instance.obj_root_enemy.transform.SetLocalScale(new Vector3(EnemyManager.instance.ScaleEnemy * 0.9f, EnemyManager.instance.ScaleEnemy * 0.9f, 1.0f));

        // A world-space height. iTween.MoveTo without islocal also works in world space, so the
        // hop starts and ends at this height.
        float pos_y = EnemyManager.instance.obj_root_enemy.transform.position.y;

        // Hops 1 unit up in 0.15 seconds.
        iTween.MoveTo(EnemyManager.instance.obj_root_enemy.gameObject, iTween.Hash(
            "y", (pos_y + 1.0f),
            "time", 0.15f,
            "easetype", iTween.EaseType.easeOutQuart));
        // Comes back down after a 0.15-second delay.
        iTween.MoveTo(EnemyManager.instance.obj_root_enemy.gameObject, iTween.Hash(
            "y", pos_y,
            "time", 0.15f,
            "delay", 0.15f,
            "easetype", iTween.EaseType.easeInQuart));

        // The confusion lands at the top of the hop.
        yield return new WaitForSeconds(0.15f);

        // Applied with no hit roll.
        PlayerManager.instance.AddStatusAilment(BattleManager.StatusAilment.Confusion);

        // Waits 0.4 seconds before handing back the turn.
        yield return new WaitForSeconds(MYSTERY_STEP_PER);

        // Ends the enemy's turn.
        BattleManager.Instance.ActionEnemyAttackEnd(true);
    }

    /// <summary>プレイヤに暗黙状態異常を与える攻撃</summary>
    IEnumerator _AttackBlightness()
    {
        // Debug output marking the blindness attack.
        Debug.Log("暗黙攻撃");

        //行動する前に浮かんでいたら止める
        iTween.Stop(EnemyManager.instance.obj_root_enemy.gameObject);

        // There is no tween here. This single 0.55-second wait stands in for the animation before
        // the ailment is applied.
        yield return new WaitForSeconds(0.55f);

        // Applied with no hit roll.
        PlayerManager.instance.AddStatusAilment(BattleManager.StatusAilment.Blindness);

        // Waits 0.4 seconds before handing back the turn.
        yield return new WaitForSeconds(MYSTERY_STEP_PER);

        // Ends the enemy's turn.
        BattleManager.Instance.ActionEnemyAttackEnd(true);
    }
}
