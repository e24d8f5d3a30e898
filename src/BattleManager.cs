/*
 * Runs a turn-based battle as a singleton. It decides whether the enemy strikes first, then plays
 * out the player's normal or cool-time (deathblow) attack, an optional friend follow-up, escape
 * attempts and item use, and the enemy's end-of-turn counter, poison, debuff and ailment upkeep.
 * Turns advance through delayed callbacks from TaskManager.WaitAfterExec and from coroutines
 * started with CommonLib.Method.WaitAfterExec, not through DoUpdate. The private state field
 * records whose turn it is: attack methods set Wait_Player or Standby while effects play, and set
 * Turn_Friend, Turn_Enemy, Result_Win, Result_Dead or End when their timers finish. A battle
 * starts with SetEncounter or StartTurn, which reset the per-battle counters before any attack
 * reads them.
 */
using System.Collections;
using UnityEngine;
using CommonLib;

//=======================================================
// バトルを管理クラス
//=======================================================
public class BattleManager : Singleton<BattleManager> {


	//========================================================
	// 定数、列挙
	//========================================================

	public enum State {
		Standby,
		Wait_Encount,			// エンカウント待ち
		Turn_Player,			// プレイヤーの攻撃ターン
		Wait_Player,			// 入力待ち
        Turn_Friend = 8,        // フレンドの攻撃ターン
		/// <summary>
		/// The explicit 4 makes Result_Win, Result_Dead and End take 5, 6 and 7. With Standby to
		/// Wait_Player at 0 to 3 and Turn_Friend at 8, no two states share a value.
		/// </summary>
		Turn_Enemy = 4,			// 敵の攻撃ターン
		Result_Win,               // 勝利演出
        Result_Dead,            // 死亡演出 
		End,					// 終わり
	}

	// 状態異常
	[System.Flags]
	public enum StatusAilment {
		None		        = 0,		//	0 最後のアクションに復活する
		Blindness	        = 1,      // 1 50％で攻撃が外れる
		Paralysis		    = 2,      // 2 50％で行動できない
		Sleep		        = 4,      // 4 攻撃を受けると解除、敵にターンを奪われる
		Confusion	        = 8,      // 8 50％で自分を攻撃する（10％威力）
		Poison		        = 16,      // 16 毎ターン毎に1％のダメージ
		Curse		        = 32,      // 32 HPをMAXにならない
		Berserk		        = 64,      // 64 常に攻撃する
        /// <summary>
        /// 255 sets bits 1 through 128, which covers every named flag above.
        /// </summary>
        All = 255
	}

	// 状態異常インデックス
	public static int GetStatusAilmentIndex(StatusAilment _ailment) {
		// Returns the flag's bit position plus one: Blindness (1) gives 0 + 1 = 1, Sleep (4) gives
		// 2 + 1 = 3 and Berserk (64) gives 6 + 1 = 7. The result is used as an index into the
		// enemy's ailment_cnt array.
		return (int)Mathf.Log((int)_ailment, 2) + 1;//+1する事でNoneを取れる
	}



	//========================================================
	// メンバ変数、プロパティ
	//========================================================
	private State state;	// 現在の状態
	/// <summary>
	/// Reads the static singleton instance. It is true only in Turn_Player, so Wait_Player (set
	/// while an attack plays) and Standby (set during first strikes and escapes) both read as not
	/// the player's turn.
	/// </summary>
	public static bool IsPlayerTurn {
		get { return instance.state == State.Turn_Player; }
	}

	public static bool IsEnd {
		get { return instance.state == State.End; }
	}

    /// <summary>
    /// Stored by SetCoolTime with a floor of zero, and cleared when the enemy strikes first.
    /// </summary>
    private int cooltime_count;             // クールタイムのカウント
    public int Cooltime_Count {
        get { return cooltime_count; }
    }

    // 現在のターン数を取得
    private int turn_num = 1;
    public int Turn_Num {
        get { return turn_num; }
    }

    // パワーチャージ（フレンドの攻撃時のパワーチャージ獲得量を算出する為）
    private float power_charge;         // 獲得量
    public float Power_Charge {
        get { return power_charge; }
    }

    // エフェクト位置の倍率
    private float EFFECT_POS_SCALE = 3;

    /// <summary>
    /// Incremented once per friend hit and passed to AttackTensitionUp. Only StartTurn resets it to
    /// 1, so it keeps counting across every turn of one battle.
    /// </summary>
    private int friend_attack_num;      // フレンドの何回目の攻撃かをカウント


	//======================
	// メソッド
	//======================
	// バトル開始（ダンジョン、ボス共通）
	public void SetEncounter(bool _is_boss = false) {

		// Enemy data is loaded before StartTurn, so the first-strike check reads the new enemy's
		// speed and action type. For a boss, the caller must start the turn later.
		EnemyManager.Instance.SetData(_is_boss);

		// ボスの場合はここではバトル開始しない
		if (!_is_boss) StartTurn();
	}

    // クールタイムのカウントセット
    public void SetCoolTime(int _current_time) {
        // Negative times are clamped, so an input of -3 stores 0.
        cooltime_count = _current_time;
        if (cooltime_count < 0) { cooltime_count = 0; }
    }

    // パワーチャージのセット
    public void SetPowerCharge(float _charge_val) {
        // Adds rather than replaces: calls with 0.2 and then 0.3 leave 0.5 until a reset.
        power_charge += _charge_val;
    }

    // パワーチャージのリセット
    public void ResetPowerCharge() {
        power_charge = 0;
    }



    // ターンを始める
    public void StartTurn() {
        var FIRST_RATE = 1.5f;                                  // 敵の速さがプレイヤーの速さを1.5倍した値を超えると先制攻撃の判定を行う
        var FIRST_DUNGEON_RANDOM = 0.5f;                        // 先制攻撃をしてくる確率

		// The per-battle counters restart here. attack_num and friend_attack_num feed the tension
		// skills, so they must be 1 before the first hit.
		turn_num = 1;
        attack_num = 1;
        friend_attack_num = 1;
        power_charge = 0;

        // 先制攻撃判定
        if (((EnemyManager.Data.spd > Mathf.FloorToInt(PlayerManager.EquipStatus.spd * FIRST_RATE)) && EnemyManager.Instance.Ran_Percent < FIRST_DUNGEON_RANDOM) || (EnemyManager.Instance.EnemyData.act_type == ExcelData_Enemy.ActionType.RECOVERY || EnemyManager.Instance.EnemyData.act_type == ExcelData_Enemy.ActionType.ITEM_DROP)) {
			// Reached when the enemy is fast and the roll passes, or for any RECOVERY or ITEM_DROP
			// enemy regardless of speed. With player speed 20 the threshold is floor(30) = 30, so
			// enemy speed 31 with Ran_Percent 0.4 strikes first, while speed 30 never does by
			// speed alone. Ran_Percent here still holds the earlier roll, because the refresh
			// below runs after this check.
			Window_Log.Add(EnemyManager.Data.name+StringTable.BATTLE_ENEMY_FIRSTATTACK);

		    // クールタイムとパワーチャージのリセット（回復魔法等はクールタイムありだがクールタイムを消費しないのでここに記述する)
            cooltime_count = 0;
            power_charge = 0;

            // ボタンのクリックを制限
            instance.state = State.Standby;

			// ターゲット消す
            UiMainGame.Instance.CloseTarget();

            // 先制攻撃
            TaskManager.WaitAfterExec(0.5f, () => {
				// The enemy attack begins 0.75 s after StartTurn: 0.5 s here plus 0.25 s more.
				state = State.Turn_Enemy;
                StartCoroutine( CommonLib.Method.WaitAfterExec(0.25f,()=>{
					EnemyManager.Instance.Attack();
				}));
			});

		}else{
            // Normal opening: the target marker returns and the player may act.
            UiMainGame.Instance.SetTarget();
            // プレイヤーの攻撃
			state = State.Turn_Player;
        }

		// ランダム値を設定
		EnemyManager.Instance.SetRandomVal();
	}



    /// <summary>
    /// Incremented once per player hit and passed to AttackTensitionUp. Only StartTurn resets it,
    /// so it keeps counting across turns.
    /// </summary>
    private int attack_num;         // 何回目の攻撃かをカウント
    // 攻撃系行動（プレイヤー）
    public void ActionPlayerAttack() {

        // 連続攻撃の待ち時間
        var ATTACK_TIME_INTERVAL = 0.3f;
        // 連続攻撃が最初から入った時の待ち時間
        var ATTACK_TIME_ADD = 0.3f;

        // 最大ダメージを記録するための値を持たせておく
        var totalDmg = 0;

		// 攻撃
		var dmg = 0;
		// The whole attack runs 0.1 s after the call. The cool-time branch returns early;
		// otherwise ailments are checked before the normal multi-hit attack.
		TaskManager.WaitAfterExec(0.1f, ()=>{
            
            // クールタイムがマックスな場合
            if (PlayerManager.IsWeaponSpMax && UiMainGame.IsSkillSelect) {
                // Wait_Player keeps IsPlayerTurn false for the whole deathblow sequence.
                state = State.Wait_Player;

                // クールタイムをリセット
                PlayerManager.Instance.ResetCurrentWeaponSp();

                // クールタイム技を選択したフラグ報を削除
                UiMainGame.IsSkillSelect = false;

                // item_data is captured once and reused by every delayed hit and by the enchant
                // effect below.
                var item_data = ItemManager.GetItemData(PlayerManager.CurrentWeaponGuid);

                // クールタイムスキルの攻撃メッセージを入れる
                Window_Log.Add(
                      StringTable.BATTLE_DEATHBLOW_ACTION
                    .Replace("<player>", PlayerManager.Name)
                    .Replace("<name>", ItemManager.GetItemData(PlayerManager.CurrentWeaponGuid).ItemData.skill_name)
                );

                var effect_time = 0f;
                
                // An enchant (enchant_id above zero) adds 1.5 s before the debuff check, leaving
                // room for the sphere effect.
                var enchant_time = item_data.enchant_id <= 0 ? 0f : 1.5f;

                // A null result means no deathblow effect was spawned at the built path, and the
                // three-hit fallback below plays normal effects instead.
                var effect_component = _CreateEffect_Deathblow();
                if (effect_component == null) {
                    // The fallback has a fixed length of 1.5 s. Its hits land at 0.35, 0.7 and
                    // 1.05 s, and each rolls its own damage.
                    effect_time = 1.5f;

                    // エフェクトが無かったので3連撃にしておきますw
                    StartCoroutine(CommonLib.Method.WaitAfterExec(0.35f, () => {
                        _CreateEffect();//エフェクトがないのでエフェクトを呼んでおきます

                        dmg = BattleCalc.DamageEnemy(PlayerManager.EquipStatus, EnemyManager.Data, item_data, false, true);
                        dmg = (int)(dmg * SkillManager.Instance.SpecialAttackDamageUp());// スキルによるダメージ効能を追加

                        EnemyManager.Instance.SetDamage(dmg);
                    }));
                    StartCoroutine(CommonLib.Method.WaitAfterExec(0.7f, () => {
                        _CreateEffect();

                        dmg = BattleCalc.DamageEnemy(PlayerManager.EquipStatus, EnemyManager.Data, item_data, false, true);
                        dmg = (int)(dmg * SkillManager.Instance.SpecialAttackDamageUp());// スキルによるダメージ効能を追加

                        EnemyManager.Instance.SetDamage(dmg);
                    }));
                    StartCoroutine(CommonLib.Method.WaitAfterExec(1.05f, () => {
                        _CreateEffect();

                        dmg = BattleCalc.DamageEnemy(PlayerManager.EquipStatus, EnemyManager.Data, item_data, false, true);
                        dmg = (int)(dmg * SkillManager.Instance.SpecialAttackDamageUp());// スキルによるダメージ効能を追加

                        EnemyManager.Instance.SetDamage(dmg);
                    }));
                }// エフェクトが無かったので3連撃にしておきますw
                else {
                    // Timing comes from the spawned effect's EffectDestroyScript.
                    effect_time = effect_component.effect_Time;

                    // ダメージを算出する
                    dmg = BattleCalc.DamageEnemy(PlayerManager.EquipStatus, EnemyManager.Data, item_data, false, true);
                    dmg = (int)(dmg * SkillManager.Instance.SpecialAttackDamageUp());// スキルによるダメージ効能を追加
                    dmg = dmg * 5;  // ミス時にも最低5％は入るので、最低5％以上出るように、クールタイムスキルは9発（どのみちミスはありえないので）
                    var is_critical = BattleCalc.IsCritical;

                    // Damage is rolled once and then split. For example, 100 becomes 500 after the
                    // ×5; with dmg_Count 5, each hit deals 100 at its own damageDelay entry.
                    // Integer division drops any remainder.
                    for (var i = 0; i < effect_component.dmg_Count; i++) {
                        TaskManager.WaitAfterExec(effect_component.damageDelay[i], () => {

                            // ダメージを与える
                            EnemyManager.Instance.SetDamage(dmg / effect_component.dmg_Count, false, true);
                        });
                    }
                    }

                // 武器のレアリティによって判定時間を短くする
                if (item_data.ItemData.rarity == ExcelData_Item.Rarity.HIGH_RARE || item_data.ItemData.rarity == ExcelData_Item.Rarity.SUPER_RARE) { effect_time -= 0.2f; }

                // エンチャントがある場合はエンチャントのエフェクトを出す
                if (item_data.enchant_id > 0) {
                    // The enchant effect appears when the deathblow effect ends, which is 0.2 s
                    // earlier for high and super rare weapons.
                    TaskManager.WaitAfterExec(effect_time, () => {
                        var effect_equipenchant = NGUITools.AddChild(UiMainGame.Instance.gameObject, (GameObject)Resources.Load("Effect/Effect_Monster_Shpere"));
                        effect_equipenchant.GetComponent<Effect_MonsterSphere>().Set(item_data.enchant_id);
                    });
                }

                // Example: an effect time of 2.0 on a super rare weapon becomes 1.8. An enchant
                // adds 1.5, so the debuff check runs at 3.3 s, weapon SP is refilled at 3.85 s and
                // the outcome check runs at 3.9 s.
                StartCoroutine(CommonLib.Method.WaitAfterExec(effect_time + enchant_time, () => {

                    // デバフ攻撃成功時の判定
                    SkillManager.Instance.CheckDebuffSkill();
                }));

                StartCoroutine(CommonLib.Method.WaitAfterExec(effect_time + enchant_time +0.55f, () => {
                    // クールタイムをリセットへ
                    PlayerManager.Instance.AddWeaponSp(true, 1);

                    StartCoroutine(CommonLib.Method.WaitAfterExec(0.05f, () => {

                        // クールタイム技終了
                        UiMainGame.Instance.CloseLayoutDeathblow();

                        // 勝利判定
                        if (EnemyManager.IsCurrentDead) {
                            // SetDead returns the length of the victory sequence, and End waits
                            // for it.
                            state = State.Result_Win;

                            // 勝利演出
                            StartCoroutine(CommonLib.Method.WaitAfterExec(EnemyManager.Instance.SetDead(), () => {
                                state = State.End;
                            }));

                            // 負けていない場合
                        } else {
                            // 標準の敵攻撃へ移行
                            state = State.Turn_Friend;
                            // The friend turn comes first and may pass straight to the enemy.
                            StartCoroutine(CommonLib.Method.WaitAfterExec(0.25f, () => {
                                ActionFriendAttack();
                            }));
                        }
                    }));
                }));

                return;
            } // クールタイムスキル

            // プレイヤーのステータス異常チェック
            var time = 0f;
			// A blind player misses unless IsBlightnessHit passes. The friend turn follows 0.6 s
			// later, and no damage is dealt and no weapon SP is gained.
			if (PlayerManager.Instance.IsStatusAilment(StatusAilment.Blindness) && !BattleCalc.IsBlightnessHit()) {
                    // プレイヤーの暗闇異常
                    ActionPlayerAttackMiss();
                    state = State.Turn_Friend;
                    StartCoroutine(CommonLib.Method.WaitAfterExec(0.6f, () => {
                        ActionFriendAttack();
                    }));
                    return;
			}
			// Because of the else-if, confusion is checked first and excludes the paralysis check.
			// A confused player who does not hit themself still attacks, but every hit is pushed
			// back by time = 0.6 s.
			if(PlayerManager.Instance.IsStatusAilment(StatusAilment.Confusion)){
				// プレイヤーの混乱異常
                Window_Log.Add(PlayerManager.Name + StringTable.BATTLE_PLAYER_CONFUSION_STATE);
				time = 0.6f;
				if(BattleCalc.IsAttackMe()){
                    StartCoroutine(CommonLib.Method.WaitAfterExec(0.6f, () => {
                        Window_Log.Add(PlayerManager.Name + StringTable.BATTLE_PLAYER_ATTACKME);
						// Self damage is a tenth of base attack, floored: atk 57 deals 5.
						PlayerManager.Instance.SetDamage(Mathf.FloorToInt(PlayerManager.BaseStatus.atk / 10f));
                        state = State.Turn_Friend;
						StartCoroutine( CommonLib.Method.WaitAfterExec(0.6f,()=>{
							ActionFriendAttack();
						}));
					}));
					return;
				}
			}else if(PlayerManager.Instance.IsStatusAilment(StatusAilment.Paralysis)){
                // A paralysed player acts only when IsParalysisHit passes.
                if (!BattleCalc.IsParalysisHit()) {
                    // プレイヤーの麻痺異常
                    ActionPlayerNotMove();
                    time = 0.6f;

                    state = State.Turn_Friend;
                    StartCoroutine(CommonLib.Method.WaitAfterExec(0.6f, () => {
                        ActionFriendAttack();
                    }));
                    return;
                }
				// プレイヤーが眠っている時は別で処理する
			}

            Window_Log.Add(StringTable.BATTLE_PLAYER_ATTACK.Replace("<player>", PlayerManager.Name));

		    // 攻撃の状態へ変更する
            Item._Data weapon_item = ItemManager.GetItemData(PlayerManager.CurrentWeaponGuid);
            // weapon_data.hit is the base hit count before skills.
            var weapon_data = DatabaseManager.Item.GetItemDataAtId(weapon_item.item_id);
            state = State.Wait_Player;
            // 敏捷の速さで連続攻撃を可能とする
            // 80の速さ、確率は95％
            float agi_rate = 80;

            // 攻撃回数追加のスキルの有無を含める
            var attack_max = SkillManager.Instance.MaxAttackPlus(weapon_data.hit);

            // Hit-chain example: speed 40 gives agi_val 0.5, so with attack_max 3 the chance
            // starts at 0.5 / 3 ≈ 0.167 and halves after each extra hit. Speed 160 gives agi_val
            // 2, so the chance resets to 0.95 before the 2nd and 3rd hits; halving only matters
            // once i exceeds agi_val.
            var agi_val = PlayerManager.EquipStatus.spd / agi_rate;
            var agi_attack_rate = 0.95f;                    // 攻撃回数を増加させていく度の確率
            var agi_attack_down_rate = 0.5f;                // 攻撃を増加させる度の確率ダウンの倍率
            var agi_attack = Mathf.Clamp(agi_val / attack_max, 0, agi_attack_rate);

            // There is at least one hit, and the loop adds at most attack_max - 1 more before
            // AttackCountPlus applies.
            int agi_attack_cnt = 1;
            for (int i = 1; i < attack_max; i++) {
                if (agi_val >= i) {
                    agi_attack = agi_attack_rate;
                }

                // Random.value lies in [0, 1]; a roll above the current chance ends the chain.
                if (Random.value > agi_attack) {
                    break;
                }

                // 次の回数から確率が下がる為、減らしておく
                agi_attack *= agi_attack_down_rate;
                agi_attack_cnt += 1;
            }


            // スキルで攻撃回数を増加
            agi_attack_cnt = SkillManager.Instance.AttackCountPlus(agi_attack_cnt);

            // プレイヤーの攻撃処理
            var interval_time = ATTACK_TIME_INTERVAL * (agi_attack_cnt +1);
            // The outcome check waits 0.3 × (hits + 1) + 0.3. Three hits give 1.5 s, while the
            // last hit lands at 0.3 × 2 + 0.1 = 0.7 s, so every hit is counted first.
            interval_time += ATTACK_TIME_ADD;


            // 攻撃時のスキルディスプレイ通達
            SkillManager.Instance.SkillDisplay(ExcelData_Skill.LogDisplayTiming.Attack);

            // 攻撃力増加をその時にしか計算しないスキルへの対応
            StartCoroutine(CommonLib.Method.WaitAfterExec(time, () => {
                // The multiplier is read once, after the confusion delay, using attack_num and
                // turn_num as they stand then, and every hit of this attack shares it.
                var skill_attack_mag = 
                      SkillManager.Instance.AttackTensitionUp(attack_num)
                    * SkillManager.Instance.DamageAttackUp(turn_num)
                    * SkillManager.Instance.BurstRaceSkill()
                     *SkillManager.Instance.ConsumptionAttack();


                UnityEngine.Debug.Log("スキルでの攻撃力の倍率 (×" + skill_attack_mag.ToString("F2") + ")");

                // 攻撃回数分だけ行う
                for (var i = 0; i < agi_attack_cnt; i++) {
                    // cnt copies the loop index, so each delayed callback keeps its own hit
                    // number.
                    int cnt = i;
                    // 各攻撃時にエフェクトを呼ぶ
                    StartCoroutine(CommonLib.Method.WaitAfterExec(ATTACK_TIME_INTERVAL * i, () => {
                        _CreateEffect();
                            TaskManager.WaitAfterExec(0.1f, () => {
                                var item = ItemManager.GetItemData(PlayerManager.CurrentWeaponGuid);
                                // attack_num rises with each hit, but the multiplier above was
                                // already fixed for this attack.
                                attack_num++;

                                dmg = BattleCalc.DamageEnemy(PlayerManager.EquipStatus, EnemyManager.Data, item);
                                dmg = Mathf.FloorToInt(dmg * skill_attack_mag);// スキルによるダメージ効能を追加
                                // Later hits are scaled down: a rolled 90 deals 90, 45 and then
                                // 30, using integer division. Each hit also adds 1 / hits of
                                // weapon SP, for a total of one unit per attack.
                                dmg = Mathf.FloorToInt(dmg / (cnt + 1));// 攻撃回数分の計算を行う

                                // The hit closures share totalDmg, which holds the attack's sum
                                // for the achievement call.
                                totalDmg += dmg;

                                // ダメージを与える
                                EnemyManager.instance.SetDamage(dmg, false, (agi_attack_cnt > 1));
                                // 一撃事にパワーチャージも行っていく
		                        PlayerManager.Instance.AddWeaponSp(false, 1f/agi_attack_cnt);
                            });
                    }));

                    
                }
            }));

		    // Runs at interval_time + time, so a confusion delay shifts the outcome check along
		    // with the hits.
		    StartCoroutine( CommonLib.Method.WaitAfterExec(interval_time + time,()=>{
                // Passes the summed damage of this attack's hits.
                AchievementManager.AddAchievementData(AchievementManager.Type.MaximumDamage, totalDmg);

				// 勝利判定	
				if (EnemyManager.IsCurrentDead) {
					// Same win path as the deathblow: Result_Win now, End once the victory
					// sequence ends.
					state = State.Result_Win;
		
		            // 勝利演出
					StartCoroutine( CommonLib.Method.WaitAfterExec(EnemyManager.Instance.SetDead(),()=>{
						state = State.End;
					}));

				// 負けていない場合
				}else{
					// 標準の敵攻撃へ移行
					state = State.Turn_Friend;
                    StartCoroutine( CommonLib.Method.WaitAfterExec(0.25f,()=>{
                        ActionFriendAttack();
				    }));	
				}
				
			}));
		});
	}


    // フレンド がいた場合フレンドのアタックを表示する
    public void ActionFriendAttack() {
        // フレンドの判定が有るか無いか
        if (PlayerManager.FriendData != null) {
            // フレンドの判定確率追加
            var RAND = PlayerManager.FriendData.IsFriend ? 0.5f : 0.333f;
                
            
            // 確率判定に落ちた時、敵のターンに移る
            if (Random.value > RAND) {
                // On a failed roll the enemy attacks at once, with state left as the caller set
                // it. The chance is 0.5 for an IsFriend friend and 0.333 otherwise.
                EnemyManager.Instance.Attack();
                return;
            }
            // 攻撃開始

            Window_Log.Add(PlayerManager.FriendData.Name + StringTable.BATTLE_FRIEND_PURSUIT);
            UiMainGame.Instance.SetFriendIconAttack();

            // The friend's hit count starts from its main weapon's hit value.
            var weapon_data = PlayerManager.FriendData.MainWeapon.ItemData;

		    // 攻撃の状態へ変更する
            state = State.Wait_Player;

            // 敏捷の速さで連続攻撃を可能とする
            // 80の速さ、確率は95％
            var agi_rate = 80f;
            // Spacing between friend hits, in seconds.
            var effect_time = 0.2f;

            // 攻撃回数追加のスキルの有無を含める
            var attack_max = SkillManager.Instance.MaxAttackPlus(weapon_data.hit, true);
       
            // The chain uses the player's equipped speed under the same rule as the player's
            // attack, and passes true to the skill hooks for the friend.
            var agi_val = PlayerManager.EquipStatus.spd / agi_rate;
            var agi_attack_rate = 0.95f;                    // 攻撃回数を増加させていく度の確率
            var agi_attack_down_rate = 0.5f;                // 攻撃を増加させる度の確率ダウンの倍率

            var agi_attack = Mathf.Clamp(agi_val / attack_max, 0, agi_attack_rate);
            // There is at least one hit, and the loop adds at most attack_max - 1 more before
            // AttackCountPlus applies.
            int attack_cnt = 1;
            for (int i = 1; i < attack_max; i++) {
                if (agi_val >= i) {
                    agi_attack = agi_attack_rate;
                }

                if (Random.value > agi_attack) {
                    break;
                }

                // 次の回数から確率が下がる為、減らしておく
                agi_attack *= agi_attack_down_rate;
                attack_cnt += 1;
            }



            // スキルで攻撃回数を増加
            attack_cnt = SkillManager.Instance.AttackCountPlus(attack_cnt, true);

            // プレイヤーの攻撃処理
            var interval_time = effect_time * attack_cnt + 1;


            // 攻撃時のスキルディスプレイ通達
            SkillManager.Instance.SkillDisplayFriend(ExcelData_Skill.LogDisplayTiming.Attack);


            // 攻撃力増加をその時にしか計算しないスキルへの対応
            var skill_attack_mag = SkillManager.Instance.AttackTensitionUp(friend_attack_num, true)*SkillManager.Instance.BurstRaceSkill(true);

            UnityEngine.Debug.Log("スキルでの攻撃力の倍率 (" + skill_attack_mag.ToString("F2") + ")");

            // 攻撃回数分だけ行う
            var dmg = 0;
            // Hit i starts at 0.2 × i s and deals damage 0.1 s later, and the outcome check waits
            // 0.2 × hits + 1. Three hits finish by 0.5 s, and the check runs at 1.6 s.
            for (var i = 0; i < attack_cnt; i++) {
                int cnt = i;

                // 各攻撃時にエフェクトを呼ぶ
                StartCoroutine(CommonLib.Method.WaitAfterExec(effect_time * i, () => {
                _CreateEffect(false);
                    TaskManager.WaitAfterExec(0.1f, () => {

                        UnityEngine.Debug.Log("フレンドの攻撃力:" + PlayerManager.FriendData.Status.atk);
                        // Damage comes from the friend's status and main weapon with the friend
                        // flag set, scaled by cnt + 1 like the player's hits.
                        dmg = BattleCalc.DamageEnemy(PlayerManager.FriendData.Status, EnemyManager.Data, PlayerManager.FriendData.MainWeapon, true);
                    
                        dmg = Mathf.FloorToInt(dmg / (cnt + 1));// 攻撃回数分の計算を行う
                        // Each hit advances the counter that later friend attacks in this battle
                        // pass to AttackTensitionUp.
                        friend_attack_num++;
                        // ダメージを与える
                        EnemyManager.instance.SetDamage(dmg, true, (attack_cnt > 1));
                    });
                }));
            }


            // 戦闘判定
            TaskManager.WaitAfterExec(interval_time, () => {

			    // 勝利判定	
			    if (EnemyManager.IsCurrentDead) {
				    state = State.Result_Win;
		
		            // 勝利演出
				    StartCoroutine( CommonLib.Method.WaitAfterExec(EnemyManager.Instance.SetDead(),()=>{
					    state = State.End;
				    }));

			    // 負けていない場合
			    }else{
				    // 標準の敵攻撃へ移行
				    state = State.Turn_Enemy;
                    // After a friend attack the enemy acts 0.1 s later.
                    StartCoroutine( CommonLib.Method.WaitAfterExec(0.1f,()=>{
                   EnemyManager.Instance.Attack();
				    }));
			    }
            });

        // フレンドがいない場合は、敵のターンとする
        } else {
            // Without friend data the enemy attacks at once.
            EnemyManager.Instance.Attack();
        }
    }

    // クールタイムスキルのエフェクトを指定する
    EffectDestroyScript _CreateEffect_Deathblow() {
        //generate effect

        var path = "Effect/WeaponEffect/Deathblow/";
        var item_data = ItemManager.GetItemData(PlayerManager.CurrentWeaponGuid);
        var item = DatabaseManager.Item.GetItemDataAtId(item_data.item_id);

        GameObject effect = null;
        // Path example: SWORD, RARE, WATER gives
        // Effect/WeaponEffect/Deathblow/Sword/Sword_R_Deathblow_water. A SUPER_RARE weapon uses
        // its item id in place of the element. Unlisted types fall back to Sword and unlisted
        // rarities to N.
        switch (item.type) {

            case ExcelData_Item.Type.SWORD:
            default:
                path += "Sword/Sword_";
                break;

            case ExcelData_Item.Type.LARGE_SWORD:
                path += "LargeSword/LargeSword_";
                break;

            case ExcelData_Item.Type.DAGGER:
                path += "Dagger/Dagger_";
                break;

            case ExcelData_Item.Type.SPEAR:
                path += "Spear/Spear_";
                break;

            case ExcelData_Item.Type.AX:
                path += "Axe/Axe_";
                break;

            case ExcelData_Item.Type.MAGIC:
                path += "Magic/Magic_";
                break;
        }

        switch (item.rarity) {
            case ExcelData_Item.Rarity.NORMAL:
            default:
                path += "N_Deathblow_";
                path += GetElementString(item.element);
                break;

            case ExcelData_Item.Rarity.RARE:
                path += "R_Deathblow_";
                path += GetElementString(item.element);
                break;

            case ExcelData_Item.Rarity.HIGH_RARE:
                path += "HR_Deathblow_";
                path += GetElementString(item.element);
                break;

            case ExcelData_Item.Rarity.SUPER_RARE:
                path += "SR_Deathblow_";
                path += item.id;
                break;
        }

        effect = EffectManager.Add_3DAtRes(path, 0f);
        if (effect != null) {
            effect.transform.SetLocalPositionZ(effect.LocalPos().z);
            var pos = UiMainGame.TargetPos;

            // Each rarity gets a fixed local position; super rare also moves forward on Z.
            switch (item.rarity) {
                case ExcelData_Item.Rarity.NORMAL:
                case ExcelData_Item.Rarity.RARE:
                    effect.transform.SetLocalPositionX(0);
                    effect.transform.SetLocalPositionY(6.69f);
                    break;
                case ExcelData_Item.Rarity.HIGH_RARE:
                    // エフェクト位置が異常に下なため、変更しておく
                    effect.transform.SetLocalPositionX(0);
                    effect.transform.SetLocalPositionY(4.75f);
                    break;
                case ExcelData_Item.Rarity.SUPER_RARE:
                    effect.transform.SetLocalPositionX(0);
                    effect.transform.SetLocalPositionY(4.92f);
                    effect.transform.SetLocalPositionZ(11.82f);
                    break;
            }

            return effect.GetComponent<EffectDestroyScript>();
        } else {
            // The null return sends ActionPlayerAttack to its three-hit fallback.
            Debug.Log("effect not foound path:" + path);
            return null;
        }
    }


    /// <summary>
    /// Maps an element to the lowercase path suffix; unlisted elements fall back to fire.
    /// </summary>
    private string GetElementString(ExcelData_Item.Element _element) {
        string path = string.Empty;
        switch (_element) {
            case ExcelData_Item.Element.FIRE:
            default:
                path = "fire";
                break;
            case ExcelData_Item.Element.WATER:
                path = "water";
                break;
            case ExcelData_Item.Element.WIND:
                path = "wind";
                break;
            case ExcelData_Item.Element.LIGHT:
                path = "light";
                break;
            case ExcelData_Item.Element.DARK:
                path = "dark";
                break;
        }
        return path;
    }

	// エフェクトを生成する
	void _CreateEffect(bool _isplayer = true){

        // Both the player and the friend effect require the player to have a non-empty weapon
        // GUID; without one, no effect is made.
        if (!string.IsNullOrEmpty(PlayerManager.CurrentWeaponGuid)) {

            Item._Data item_data = null;

            // プレイヤーの装備しているアイテムからエフェクトを作るパターン
            if (_isplayer) item_data = ItemManager.GetItemData(PlayerManager.CurrentWeaponGuid);

            // フレンドの武装しているアイテムからエフェクトを作るパターン
            else item_data = PlayerManager.FriendData.MainWeapon;



            // If the database has no entry, effect stays null and nothing is placed.
            ExcelData_Item.ItemData item = DatabaseManager.Item.GetItemDataAtId(item_data.item_id);


            GameObject effect = null;
            //generate effect

            if (item != null) {

                var path = "Effect/WeaponEffect/NormalAttack/";

                // Path example: DAGGER, HIGH_RARE, DARK gives
                // Effect/WeaponEffect/NormalAttack/Dagger/Dagger_HR_Attack_dark, with the same
                // fallbacks as the deathblow path.
                switch (item.type) {
                    case ExcelData_Item.Type.SWORD:
                    default:
                        path += "Sword/Sword_";
                        break;
                    case ExcelData_Item.Type.LARGE_SWORD:
                        path += "LargeSword/LargeSword_";
                        break;
                    case ExcelData_Item.Type.DAGGER:
                        path += "Dagger/Dagger_";
                        break;
                    case ExcelData_Item.Type.SPEAR:
                        path += "Spear/Spear_";
                        break;
                    case ExcelData_Item.Type.AX:
                        path += "Axe/Axe_";
                        break;
                    case ExcelData_Item.Type.MAGIC:
                        path += "Magic/Magic_";
                        break;
                }

                switch (item.rarity) {
                    case ExcelData_Item.Rarity.NORMAL:
                    default:
                        path += "N_";
                        break;
                    case ExcelData_Item.Rarity.RARE:
                        path += "R_";
                        break;
                    case ExcelData_Item.Rarity.HIGH_RARE:
                        path += "HR_";
                        break;
                    case ExcelData_Item.Rarity.SUPER_RARE:
                        path += "SR_";
                        break;
                }

                path += "Attack_";
                switch (item.element) {
                    case ExcelData_Item.Element.FIRE:
                    default:
                        path += "fire";
                        break;
                    case ExcelData_Item.Element.WATER:
                        path += "water";
                        break;
                    case ExcelData_Item.Element.WIND:
                        path += "wind";
                        break;
                    case ExcelData_Item.Element.LIGHT:
                        path += "light";
                        break;
                    case ExcelData_Item.Element.DARK:
                        path += "dark";
                        break;
                }

                effect = EffectManager.Add_3DAtRes(path, 0f);

            }


			if (effect != null) {
				effect.transform.SetLocalPositionZ(effect.LocalPos().z);
				var pos = UiMainGame.TargetPos;
				effect.transform.SetLocalPositionY(effect.LocalPos().y + pos.y/UiMainGame.TargetAreaSize.x*EFFECT_POS_SCALE);
				effect.transform.SetLocalPositionX(pos.x/UiMainGame.TargetAreaSize.y*EFFECT_POS_SCALE);
                // Both branches then set X to 0 and Y to 6.69, so the final X and Y are the same
                // for player and friend effects.
                if (!_isplayer) {
                    effect.transform.SetLocalPositionX(0);
                    effect.transform.SetLocalPositionY(6.69f);

                } else {

                    effect.transform.SetLocalPositionX(0);
                    effect.transform.SetLocalPositionY(6.69f);
                }
			}
		}
	}


	// 攻撃ミス
	public void ActionPlayerAttackMiss(){
		// Used by the blindness miss; the caller moves on to the friend turn.
		EnemyManager.Instance.SetMiss();
		Window_Log.Add(StringTable.BATTLE_PLAYER_MISS);
	}


	// 攻撃しない異常
	public void ActionPlayerNotMove(){
		// Used when paralysis stops the player; the caller moves on to the friend turn.
		EnemyManager.Instance.SetMiss();
		Window_Log.Add(PlayerManager.Name + StringTable.BATTLE_PLAYER_NOTMOVE);
	}

	
	// 逃走判定
	public void ActionPlayerEscape(){
        // Example: EscapePercent 0 with player speed 30 against enemy speed 10 gives 0.5 + 0.2 +
        // 0.2 = 0.9, while player 8 against enemy 10 gives 0.25.
        var ESCAPE_BASE_PER = 0.5f;    // 逃走の基準値※ステータスが同じだったとき

		var escape_per = ESCAPE_BASE_PER + PlayerManager.EscapePercent;	// 基準脱出率＋装着した脱出率
		// Against a boss only a message is logged: state is unchanged and no turn passes.
		if(EnemyManager.Data.isBoss){
			// ボスの場合
			Window_Log.Add(StringTable.BATTLE_ESCAPE_NOT);
			return;

		}else{
			if(PlayerManager.EquipStatus.spd < EnemyManager.Data.spd){
				// プレイヤーの速さが低かったら確率を半分にしておく
				escape_per /= 2;

            }

            // The 2× and 3× bonuses stack, so triple speed adds 0.4.
            if (PlayerManager.EquipStatus.spd >= EnemyManager.Data.spd * 2) {
                // プレイヤーの速さが2倍以上なら確率が上がる
                escape_per += 0.2f;

            }

            if (PlayerManager.EquipStatus.spd >= EnemyManager.Data.spd * 3) {
                // プレイヤーの速さが3倍以上なら更に確率が上がる
                escape_per += 0.2f;

            }
		}

		Window_Log.Add(StringTable.BATTLE_ESCAPE_TRY);

        // ターゲットを消しておく
        UiMainGame.Instance.CloseTarget();

		// Standby holds the turn while the result is pending 0.5 s later.
		state = State.Standby;

		TaskManager.WaitAfterExec(0.5f, ()=>{

			// Succeeds when the escape chance is at least the enemy's current Ran_Percent.
			if(escape_per >= EnemyManager.Instance.Ran_Percent){
				// 逃走に成功しました
				EnemyManager.Instance.SetEscape();

				StartCoroutine( CommonLib.Method.WaitAfterExec(1f,()=>{
					// On success a fresh roll is taken, and state becomes End 1 s after SetEscape.
					EnemyManager.Instance.SetRandomVal();
					state = State.End;
				}));

			}else{
				// 逃走に失敗しました。
				Window_Log.Add(StringTable.BATTLE_ESCAPE_FAILURE);
				// A failed escape costs the turn, and the enemy attacks 1 s later.
				state = State.Turn_Enemy;

				StartCoroutine( CommonLib.Method.WaitAfterExec(1f,()=>{
					EnemyManager.Instance.Attack();
				}));

			}
		});
	}



    /// <summary>
    /// 敵の攻撃を解除する
    /// </summary>
    public void ActionEnemyAttackEnd(bool _isdamage = true) {
        // Pass false to skip the counter step, for example when the enemy's attack did no damage.
        StartCoroutine(_ActionEnemyAttackEnd(_isdamage));
    }

    /// <summary>
    /// Steps run in order: counter, poison, debuff countdown, ailment recovery, then
    /// PlayerManager.LastAction. If the counter or the poison kills the enemy, yield break ends the
    /// coroutine, so the later steps and LastAction do not run.
    /// </summary>
    IEnumerator _ActionEnemyAttackEnd(bool _isdamage) {

        //　プレイヤーが起きており、カウンターの存在する場合カウンターを発信する
        if (_isdamage && !PlayerManager.Instance.IsStatusAilment(StatusAilment.Sleep)) {
            // The counter is based on the damage value DamagePlayer returns here. CounterDmg
            // converts it, and zero means no counter.
            var dmg = BattleCalc.DamagePlayer(PlayerManager.EquipStatus, EnemyManager.Data);
            var  counter_dmg = SkillManager.Instance.CounterDmg(dmg);

            if (counter_dmg != 0) {

                Window_Log.Add(PlayerManager.Name + StringTable.BATTLE_COUNTER);

                yield return new WaitForSeconds(0.2f);
                
                // 敵にダメージを与える
                EnemyManager.instance.SetDamage(counter_dmg, false, false);

                yield return new WaitForSeconds(0.5f);

                // 戦闘判定
                if (EnemyManager.IsCurrentDead) {
                    state = State.Result_Win;

                    // 勝利演出
                    yield return new WaitForSeconds(EnemyManager.Instance.SetDead());
                    state = State.End;
                    yield break;
                }
            }
        }
	
		// 毒のダメージ
        if (EnemyManager.instance.IsStatusAilment(StatusAilment.Poison)) {
            // Poison damage is derived from the enemy's hp through PoisonDamageCalc.
            var poison_dmg = BattleCalc.PoisonDamageCalc(EnemyManager.Data.hp);

            yield return new WaitForSeconds(0.2f);
            EnemyManager.instance.SetDamage(poison_dmg, false, false);


            yield return new WaitForSeconds(0.5f);

            // 戦闘判定
            if (EnemyManager.IsCurrentDead) {
                state = State.Result_Win;

                
                // 勝利演出
                yield return new WaitForSeconds(EnemyManager.Instance.SetDead());

                state = State.End;
                yield break;
            }
        }




        // ターン終了時に効果終了
        for (int i = 0; i < EnemyManager.instance.debuff_cnt.Length; i++) {
            // Zero means no active debuff. The log and the offset reset happen only on the turn
            // the count goes from 1 to 0.
            if (EnemyManager.Instance.debuff_cnt[i] <= 0) continue;
            EnemyManager.instance.debuff_cnt[i] -= 1;
            if (EnemyManager.instance.debuff_cnt[i] == 0) {
                Window_Log.Add(EnemyManager.Data.name + StringTable.BATTLE_CURE_DEBUFF);
                // The array index equals the TargetStatus value; other indices only log.
                switch (i) {
                    case (int)ExcelData_Skill.TargetStatus.ATK:
                        EnemyManager.Data.offset_atk = 0;
                        break;
                    case (int)ExcelData_Skill.TargetStatus.DEF:
                        EnemyManager.Data.offset_def = 0;
                        break;
                    case (int)ExcelData_Skill.TargetStatus.MAT:
                        EnemyManager.Data.offset_mat = 0;
                        break;
                    case (int)ExcelData_Skill.TargetStatus.MDF:
                        EnemyManager.Data.offset_mdf = 0;
                        break;
                    case (int)ExcelData_Skill.TargetStatus.SPD:
                        EnemyManager.Data.offset_spd = 0;
                        break;
                }
            }
        }


        // 状態異常の回復判定
        for (var i = 0; i < EnemyManager.instance.ailment_cnt.Length - 1; i++) {
            // i runs from 0 to Length - 2, mapping to flags 1, 2, 4 and so on with index i + 1.
            // For example, i = 4 is Poison (16) at ailment_cnt[5], so slot 0 is never counted
            // down.
            var ailment = (StatusAilment)Mathf.Pow(2, i);
            var ailment_no = GetStatusAilmentIndex(ailment);

            if (EnemyManager.instance.IsStatusAilment(ailment)) {
                EnemyManager.instance.ailment_cnt[ailment_no] -= 1;
                // A cure needs both an expired count and a passing IsCureRandom. Otherwise the
                // count keeps dropping below zero on later turns while the ailment stays.
                if (EnemyManager.instance.ailment_cnt[ailment_no] <= 0 && BattleCalc.IsCureRandom(ailment_no)) {
                    EnemyManager.instance.CureStatusAilment(ailment);
                }
            }
        }

        // Control passes to PlayerManager once the enemy-side upkeep is done.
        PlayerManager.Instance.LastAction();

    }

	// プレイヤーの行動最終判定を経て、最終本当の行動を始める
	public void ActionPlayerLastActionEnd(){


        // 負け判定
        if (PlayerManager.IsDead) {
            // On death the game-over layout appears after 1 s, and the return skips the
            // SetRandomVal call at the end.
            StartCoroutine(CommonLib.Method.WaitAfterExec(1f, () => {
                UiMainGame.Instance.SetGameOverLayout();

                state = State.Result_Dead;
            }));
            return;


        // プレイヤーが寝ていた場合
        }else if (PlayerManager.Instance.IsStatusAilment(StatusAilment.Sleep)) {

            Window_Log.Add(PlayerManager.Name + StringTable.BATTLE_PLAYER_SLEEP_STATE );
            // A sleeping player loses the turn: the enemy attacks after 1 s and turn_num does not
            // advance.
            state = State.Turn_Enemy;
            StartCoroutine(CommonLib.Method.WaitAfterExec(1f, () => {
                EnemyManager.Instance.Attack();
            }));



        // プレイヤーが狂化していた場合
        } else if (PlayerManager.Instance.IsStatusAilment(StatusAilment.Berserk)) {

            Window_Log.Add(PlayerManager.Name + StringTable.BATTLE_PLAYER_BERSERK_STATE );
            StartCoroutine(CommonLib.Method.WaitAfterExec(1.5f, () => {

                // Berserk forces an attack after 1.5 s without setting state here; turn_num does
                // not advance.
                ActionPlayerAttack();
            }));

        }else{
            // Only this path increments turn_num, which DamageAttackUp reads.
            turn_num += 1;
            UiMainGame.Instance.SetTarget();
			state = State.Turn_Player;
		}
		// Refreshes Ran_Percent for the coming turn on every path except death.
		EnemyManager.Instance.SetRandomVal();
	}


	// バトルを終わる
	public void RunAwayEnd(){
		// Ends the battle immediately, with no delay or enemy step.
		state = State.End;
	}


	// アイテム使用が終わったらEND状態になる
	public void ActionPlayerItemUse(){



		// Using an item costs the turn, and the enemy attacks 1 s later.
		state = State.Turn_Enemy;
        UiMainGame.Instance.CloseTarget();

		StartCoroutine(CommonLib.Method.WaitAfterExec(1f, ()=>{
			EnemyManager.Instance.Attack();
		}));

	}


	// 状態ごとの更新処理
	public override void DoUpdate() {
		// Every case is empty, so there is no per-frame work; all transitions come from the timed
		// callbacks.
		switch(state){
			case State.Standby:
				break;
			case State.Wait_Encount:
				break;
			case State.Turn_Player:
				break;
			case State.Wait_Player:
				break;
			case State.Turn_Enemy:
				break;
			case State.Result_Win:
				break;
			case State.Result_Dead:
				break;
			case State.End:
				break;
		}
	}


	// バトルのデータリセット
	public void ResetData(){
		// Only state is reset. The counters are reset by StartTurn.
		state = State.Standby;
	}

	public override void DoInit() {
		// Puts the battle in Standby when the singleton initialises.
		state = State.Standby;
	}

    // デバッグで自分を殺した時の挙動
    public void DebugDeadPlayer() {
        // Only Result_Dead remains: the three assignments run back to back with nothing in
        // between.
        state = State.Standby;
        state = State.Wait_Player;
        state = State.Result_Dead;

        // The game-over layout appears 0.7 s later.
        StartCoroutine(CommonLib.Method.WaitAfterExec(0.7f, () => {
            UiMainGame.Instance.SetGameOverLayout();
         }));
    }

    // デバッグで敵を殺した時の挙動
    public void DebugDeadEnemy() {
        // ターゲットを消しておく
        UiMainGame.Instance.CloseTarget();

        // Only Result_Win remains, and End follows once the victory sequence returned by SetDead
        // has run.
        state = State.Standby;
        state = State.Wait_Player;
        state = State.Result_Win;
        // 勝利演出
        StartCoroutine(CommonLib.Method.WaitAfterExec(EnemyManager.Instance.SetDead(), () => {
            state = State.End;
        }));
    }
}
