/*
 * Drives the single battle enemy on screen. SetData loads the enemy for the current dungeon step,
 * resets its HP, ailments and counters, and places its textured quad and shadow; a boss is then
 * staged through SetBossStandby and BossApear. During battle, SetDamage, SetRecovery, SetMiss and
 * the ailment methods change HP and the status_ailment bit flags, and report them to the HP
 * slider, damage-font effects and the log, mostly after short delays. SetDead, SetEscape and Clear
 * fade out and hide the enemy and shadow roots, and DoUpdate plays an idle motion every frame
 * until the battle ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CommonLib;

public class EnemyManager : Singleton<EnemyManager> {

    #region Editor Values
    /// <summary>
    /// The 0.2 value is used both as the upper bound of each shake offset and as the fade-in time
    /// in SetData.
    /// </summary>
    private const float SHAKE_ENEMY_POW = 0.2f;
    public MeshRenderer mesh_renderder_enemy;
    public GameObject obj_root_enemy;
    public MeshRenderer mesh_renderder_shadow;
    public GameObject obj_root_shadow;
    public GameObject obj_splash_ef;
    #endregion

    private Vector3 DEF_POS = new Vector3(0.0f, 0.0f, 0.0f);
    private ExcelData_DungeonArea.DungeonAreaData current_area_data;

    /// <summary>
    /// Remaining turns per ailment, indexed by GetStatusAilmentIndex; sized by the index of All so
    /// every single ailment has a slot. SetData replaces the array for each new enemy.
    /// </summary>
    public int[] ailment_cnt = new int[BattleManager.GetStatusAilmentIndex(BattleManager.StatusAilment.All)];
    public int[] debuff_cnt = new int[5];
    
    /// <summary>
    /// Bit flags of the ailments currently on the enemy. AddStatusAilment ORs flags in, and
    /// CureStatusAilment masks them out.
    /// </summary>
    private BattleManager.StatusAilment status_ailment;

    private int hp_max;
    private int hp_current;
    private int before_enemy_index = 0;
    private bool isRecovery = false;

    private int enemy_lv;
    private BattleEnemyData enemy_data;

    private float scale_enemy = 1.0f;
    /// <summary>
    /// Distance ahead of the camera position at which the enemy is placed through GetMovedPos; also
    /// added to the shadow's local Z.
    /// </summary>
    private float ENEMY_POS_OFFSET = 1.2f;

    private float ran_percent;
    /// <summary>
    /// Pre-drawn rolls, one per ailment slot, filled by SetRandomVal and read when SetDamage
    /// decides whether a skill adds an ailment.
    /// </summary>
    private float[] ran_status_ailment = new float[BattleManager.GetStatusAilmentIndex(BattleManager.StatusAilment.All)];

    /// <summary>
    /// Cursor into sheet 0 of the enemy table, used only by SetImageChange.
    /// </summary>
    private int no = 0;

    #region Get Set
    public int Hp_Max
    {
        get { return hp_max; }
    }
    public int Hp_Current
    {
        get { return hp_current; }
    }
    public bool IsRecovery
    {
        get { return isRecovery; }
    }
    public int Enemy_Lv
    {
        get { return enemy_lv; }
    }
    public float ScaleEnemy { get { return scale_enemy; } }
    public BattleEnemyData EnemyData { get { return enemy_data; } }
    public float Ran_Percent { get { return ran_percent; } }

    /// <summary>
    /// Static shortcut to the instance's enemy_data; it is valid only after DoInit has created the
    /// object.
    /// </summary>
    public static BattleEnemyData Data
    {
        get { return instance.enemy_data; }
    }
    public static bool IsCurrentDead
    {
        get { return instance.hp_current <= 0; }
    }
    #endregion

    public static void SetArea( ExcelData_DungeonArea.DungeonAreaData _area_data )
    { instance.current_area_data = _area_data; }
    /// <summary>
    /// The shadow goes 5 below the enemy so it is drawn first; for example, 3205 gives 3200, the
    /// same pair that SetData sets.
    /// </summary>
    public void SetRenderQueue(int _num)
    {
        mesh_renderder_enemy.material.renderQueue = _num;
        mesh_renderder_shadow.material.renderQueue = _num - 5;
    }
    /// <summary>
    /// If called after SetData, this replaces the boss position and fade-in colour that SetData
    /// gave, leaving the boss dark and 5 units further away until BossApear.
    /// </summary>
    public void SetBossStandby()
    {
        //ボスの場合は遠くに配置
        mesh_renderder_enemy.material.renderQueue = 2999;
        mesh_renderder_shadow.material.renderQueue = 2999;
        //川床の時はエフェクトを非表示
        if (MainGameManager.AreaData.model_type == ExcelData_DungeonArea.ModelType.RIVER)
        {
            obj_splash_ef.SetActive(false);
        }

        // The boss is pushed to 1.2 + 55 = 56.2 ahead, against 51.2 in SetData.
        transform.SetLocalPosition(Singleton<MainGameManager>.Instance.GetMovedPos(ENEMY_POS_OFFSET + 50.0f + 5.0f));
        mesh_renderder_enemy.material.color = ColorTable.DisableAlpha_Black;
    }
    /// <summary>
    /// The steps are chained: after the door wait, the colour tweens to white over
    /// CAMERA_MOVE_WAIT; only after another CAMERA_MOVE_WAIT are the enemy UI shown and the
    /// encounter logged, which SetData skips for bosses.
    /// </summary>
    public void BossApear()
    {
        //扉の動きを見せたいのでウェイト
        TaskManager.WaitAfterExec(MainGameManager.DOOR_ANM_WAIT, () =>
        {
            //川床の時はエフェクトを表示
            if (MainGameManager.AreaData.model_type == ExcelData_DungeonArea.ModelType.RIVER)
            {
                obj_splash_ef.SetActive(true);
            }
            //ボスを出現させる
            iTween.ColorTo(mesh_renderder_enemy.gameObject, iTween.Hash("r", 1.0f, "g", 1.0f, "b", 1.0f, "time", MainGameManager.CAMERA_MOVE_WAIT));
            //カメラの移動が完了してからステータスを表示 というボスを呼び出す演出
            TaskManager.WaitAfterExec(MainGameManager.CAMERA_MOVE_WAIT, () =>
            {
                //ステータス表示
                UiMainGame.RootEnemy.SetActive(true);
                Window_Log.Add(enemy_data.name + StringTable.BATTLE_ENCOUNT_ENEMY, false);
            });
        });
    }
    /// <summary>
    /// The steps run in a fixed order: reset this enemy's flags and counters, carry over selected
    /// player ailment counts, read the enemy for the current step_num, fill enemy_data, then set up
    /// visuals, HP and UI. enemy_data must already exist, because DoInit creates it and this method
    /// only fills it.
    /// </summary>
    public void SetData(bool _is_boss = false)
    {
        isRecovery = false;
        // Stops tweens still running on the root, such as those left from the previous enemy.
        iTween.Stop(obj_root_enemy);

        ailment_cnt = new int[BattleManager.GetStatusAilmentIndex(BattleManager.StatusAilment.All)];
        debuff_cnt = new int[5];

        // A player ailment count is kept only where isBattleEndRelease(i) is true; every other
        // slot starts at 0 in the new array.
        int[] cnt = new int[BattleManager.GetStatusAilmentIndex(BattleManager.StatusAilment.All)];
        for (int i = 0; i < cnt.Length; i++)
        {
            cnt[i] = BattleCalc.isBattleEndRelease(i) ? PlayerManager.instance.ailment_cnt[i] : 0;
        }
        PlayerManager.instance.ailment_cnt = new int[BattleManager.GetStatusAilmentIndex(BattleManager.StatusAilment.All)];
        for (int i = 0; i < cnt.Length; i++)
        {
            PlayerManager.instance.ailment_cnt[i] = cnt[i];
        }

        // step_num must be a valid index into enemyInfoList, or the lookup throws.
        DungeonMap.DungeonEnemyInfo _enemyInfo = MainGameManager.instance.dungeon_map.enemyInfoList[MainGameManager.instance.step_num];
        ExcelData_Enemy.EnemyData _enemyData = DatabaseManager.Enemy.GetEnemyDataAtId(_enemyInfo.enemyId);


        // ステータス設定

        enemy_lv = _enemyInfo.enemyLv;
        // Set copies the table row, and CalcStatus then derives the stats for enemy_lv, so hp
        // below reflects the level.
        enemy_data.Set(_enemyData);
        enemy_data.isBoss = _is_boss;
        enemy_data.act_type = _enemyData.act_type;
        enemy_data.CalcStatus(enemy_lv);

        Texture2D texture = (Texture2D)Resources.Load("Image/Enemy/" + enemy_data.texture);
        // The mask texture is looked up by the texture name with "Mask" appended.
        Texture2D texture_mask = (Texture2D)Resources.Load("Image/Enemy/" + enemy_data.texture + "Mask");
        scale_enemy = enemy_data.size;
        obj_root_enemy.transform.SetLocalScale(new Vector3(scale_enemy, scale_enemy, 1.0f));
        obj_root_enemy.transform.SetLocalPositionX(0.0f);
        obj_root_enemy.transform.SetLocalPositionY(enemy_data.offset_pos);

        //ボス用のマテリアルを設定
        if (_is_boss)
        {
            mesh_renderder_enemy.material = Resources.Load<Material>("Material/Mat_BossEnemy");
        }
        else
        {
            //通常のマテリアルを設定
            mesh_renderder_enemy.material = Resources.Load<Material>("Material/Mat_EnemyQuad");
        }

        // Assigning through .material works on the renderer's own material instance, so the
        // texture, colour and queue set here apply only to this enemy quad.
        mesh_renderder_enemy.material.mainTexture = texture;
        mesh_renderder_enemy.material.color = ColorTable.DisableAlpha;
        mesh_renderder_enemy.material.renderQueue = 3205;

        mesh_renderder_enemy.material.SetTexture("_Mask", texture_mask);

        mesh_renderder_shadow.material.color = ColorTable.DisableAlpha_Black;
        mesh_renderder_shadow.material.renderQueue = 3200;

        // Normal enemies stand 1.2 ahead of the camera position; bosses stand 51.2 ahead.
        transform.SetLocalPosition(Singleton<MainGameManager>.Instance.GetMovedPos((!_is_boss ? ENEMY_POS_OFFSET : ENEMY_POS_OFFSET + 50.0f)));
        transform.SetLocalRotationY(MainGameManager.CameraRot);

        obj_root_shadow.transform.SetLocalPositionX(enemy_data.offset_shadow.x);
        obj_root_shadow.transform.SetLocalPositionZ(ENEMY_POS_OFFSET + enemy_data.offset_shadow.y);
        obj_root_shadow.transform.SetLocalScale(new Vector3(enemy_data.shadow_size, enemy_data.shadow_size, enemy_data.shadow_size));

        // Starts from the DisableAlpha colours above and fades alpha to 1 over 0.2 seconds.
        iTween.ColorTo(mesh_renderder_enemy.gameObject, iTween.Hash("a", 1.0f, "time", SHAKE_ENEMY_POW));
        iTween.ColorTo(mesh_renderder_shadow.gameObject, iTween.Hash("a", 1.0f, "time", SHAKE_ENEMY_POW));

        hp_max = enemy_data.hp;
        // A new enemy always starts at full HP.
        hp_current = hp_max;

        Singleton<UiMainGame>.Instance.SetEnemyData(enemy_lv, _enemyData);
        // The status UI is hidden for a boss until BossApear shows it.
        UiMainGame.RootEnemy.SetActive(!_is_boss);

        if ( !_is_boss)
        {
            Window_Log.Add(enemy_data.name + StringTable.BATTLE_ENCOUNT_ENEMY, false);
        }

        //初期化
        CureStatusAilment(BattleManager.StatusAilment.All, false);
        // 敵情報初期化
        Singleton<UiMainGame>.Instance.ResetEnemyDataInfo();


        SkillManager.instance.ClearSkillOffsetStatus();

        //川床の時はエフェクトを表示
         obj_splash_ef.SetActive( MainGameManager.AreaData.model_type == ExcelData_DungeonArea.ModelType.RIVER );
        //川床の時は影を非表示
        mesh_renderder_shadow.gameObject.SetActive(!(MainGameManager.AreaData.model_type == ExcelData_DungeonArea.ModelType.RIVER));

        obj_root_enemy.SetActive(true);
        obj_root_shadow.SetActive(true);
    }
    /// <summary>
    /// Steps through the enemies of sheet 0 and changes only the texture, scale and offsets; stats
    /// and HP stay as they are. Because the index is incremented before use, the first call shows
    /// entry 1; with 5 entries the sequence is 1, 2, 3, 4, 0.
    /// </summary>
    public void SetImageChange()
    {
        ++no;
        if (no >= DatabaseManager.Enemy.GetEnemyCntInSheet(0))
        {
            no = 0;
        }
        ExcelData_Enemy.EnemyData _enemyData = DatabaseManager.Enemy.cell_list[0].list_enemy_data[no];
        Texture2D texture = (Texture2D)Resources.Load("Image/Enemy/" + _enemyData.texture);
        scale_enemy = _enemyData.size;
        obj_root_enemy.transform.SetLocalScale(new Vector3(scale_enemy, scale_enemy, 1.0f));
        obj_root_enemy.transform.SetLocalPositionY(_enemyData.offset_img);
        mesh_renderder_enemy.material.mainTexture = texture;

        obj_root_shadow.transform.SetLocalPositionX(_enemyData.offset_shadow_x);
        obj_root_shadow.transform.SetLocalPositionZ(ENEMY_POS_OFFSET + _enemyData.offset_shadow_y);
        obj_root_shadow.transform.SetLocalScale(new Vector3(_enemyData.shadow_size, _enemyData.shadow_size, _enemyData.shadow_size));
    }
    /// <summary>
    /// The effect arrives after 0.15 s, and the slider, damage number and log follow 0.1 s later.
    /// Both branches roll for an ailment, subtract the damage clamped at 0 and shake; the _isfriend
    /// branch skips AbsorptionSkill and always shows the number with shake.
    /// </summary>
    public void SetDamage(int _dmg = 0, bool _isfriend = false , bool isdmg_shake = false )
    {
        if( _isfriend )
        {
            StartCoroutine(Method.WaitAfterExec(0.15f, () =>
            {
                BattleManager.StatusAilment _status_ailment = SkillManager.instance.GetAddAilment(true);
                // The ailment lands only if the pre-drawn roll for that ailment's slot passes
                // IsAddAilment, so SetRandomVal must run beforehand to get fresh rolls.
                if (_status_ailment != BattleManager.StatusAilment.None && SkillManager.IsAddAilment(ran_status_ailment[BattleManager.GetStatusAilmentIndex(_status_ailment)]))
                {
                    AddStatusAilment(_status_ailment);
                }
                hp_current -= _dmg;
                if (hp_current < 0)
                {
                    hp_current = 0;
                }
                StartCoroutine(_Shake());

                StartCoroutine(Method.WaitAfterExec(0.1f, () =>
                {
                    //HPゲージ
                    float _val = (float)hp_current / hp_max;

                    UiMainGame.SliderEnemyHp.value = _val;

                    //ダメージフォント生成
                    GameObject _obj = EffectManager.Add_UI(EffectManager.Type.Damage_Font, UiMainGame.RootEnemy.LocalPos());
                    Effect_DamageFont _damage = _obj.GetComponent<Effect_DamageFont>();
                    _damage.Set(_dmg.ToString(), true, Effect_DamageFont.SpriteType.Normal);

                    //ログに書き込み
                    Window_Log.Add(StringTable.BATTLE_ENEMY_DAMAGE_1 + _dmg.ToString() + StringTable.BATTLE_ENEMY_DAMAGE_2, false);
                }));
            }));
        }
        else
        {

            StartCoroutine(Method.WaitAfterExec(0.15f, () =>
            {

                BattleManager.StatusAilment _status_ailment = SkillManager.instance.GetAddAilment(false);
                if (_status_ailment != BattleManager.StatusAilment.None && SkillManager.IsAddAilment(ran_status_ailment[BattleManager.GetStatusAilmentIndex(_status_ailment)]))
                {
                    AddStatusAilment(_status_ailment);
                }

                // AbsorptionSkill is handed the full damage before HP is reduced.
                SkillManager.instance.AbsorptionSkill(_dmg);


                hp_current -= _dmg;
                if (hp_current < 0)
                {
                    hp_current = 0;
                }
                StartCoroutine(_Shake());

                StartCoroutine(Method.WaitAfterExec(0.1f, () =>
                {
                    //HPゲージ
                    float _val = (float)hp_current / hp_max;

                    UiMainGame.SliderEnemyHp.value = _val;

                    //ダメージフォント生成
                    GameObject _obj = EffectManager.Add_UI(EffectManager.Type.Damage_Font, UiMainGame.RootEnemy.LocalPos());
                    Effect_DamageFont _damage = _obj.GetComponent<Effect_DamageFont>();
                    _damage.Set(_dmg.ToString(), isdmg_shake, Effect_DamageFont.SpriteType.Normal);

                    //ログに書き込み
                    if (IsStatusAilment(BattleManager.StatusAilment.Poison))
                    {
                        Window_Log.Add(enemy_data.name + StringTable.BATTLE_PLAYER_POISON + _dmg.ToString("0") + StringTable.BATTLE_PLAYER_DAMAGE, false);
                    }
                    else
                    {
                        Window_Log.Add(StringTable.BATTLE_ENEMY_DAMAGE_1 + _dmg.ToString() + StringTable.BATTLE_ENEMY_DAMAGE_2, false);
                    }

                }));
            }));
        }
    }
    /// <summary>
    /// The clamp caps HP at hp_max: at 90 of 100 adding 30 gives 100, but the font still shows 30.
    /// isRecovery stays set until SetData resets it.
    /// </summary>
    public void SetRecovery( int _add_hp )
    {
        //回復
        isRecovery = true;  // 自己回復は戦闘に1度
        hp_current = Mathf.Clamp(hp_current + _add_hp, 0, hp_max);

        AudioManager.Instance.PlaySe(AudioManager.SE.Heal);

        //HP回復部分に表示
        Vector3 pos = new Vector3(-95.0f, -255.0f, 0.0f);
        Vector3 pos2 = new Vector3(-270.0f, -326.0f, 0.0f);
        GameObject _obj = EffectManager.Add_UI(EffectManager.Type.Damage_Font, pos);
        Effect_DamageFont _damage = _obj.GetComponent<Effect_DamageFont>();
        _damage.Set(_add_hp.ToString(), false, Effect_DamageFont.SpriteType.Recovery);

        EffectManager.Add_UI(EffectManager.Type.Player_Recovery_HP, pos2);
    }
    public void SetMiss()
    {
        Vector3 pos = UiMainGame.RootEnemy.LocalPos();
        GameObject _obj = EffectManager.Add_UI(EffectManager.Type.Damage_Font, pos);
        Effect_DamageFont _damage = _obj.GetComponent<Effect_DamageFont>();
        _damage.SetMiss();
        //ミスの効果音再生
        AudioManager.Instance.PlaySe(AudioManager.SE.Miss);
    }

    /// <summary>
    /// After the 0.3 s fade-out ends, the same delay deactivates both roots.
    /// </summary>
    public void SetEscape()
    {
        iTween.ColorTo(mesh_renderder_enemy.gameObject, iTween.Hash("a", 0.0f, "time", 0.3f));
        iTween.ColorTo(mesh_renderder_shadow.gameObject, iTween.Hash("a", 0.0f, "time", 0.3f));
        UiMainGame.RootEnemy.SetActive(false);

        TaskManager.WaitAfterExec(0.3f, () =>
        {
            obj_root_enemy.SetActive(false);
            obj_root_shadow.SetActive(false);
        });
    }
    /// <summary>
    /// Returns how long the death sequence lasts: 1.0 for a normal enemy and 3.0 for a boss. The HP
    /// is not changed here.
    /// </summary>
    public float SetDead()
    {
        //クリアしたらクリア扱い
        AchievementManager.AddAchievementData(AchievementManager.Type.EnemyDefeat, 1);
        //スキルで倒した場合の回復
        SkillManager.instance.CureDefeatEnemy();
        //倒した時のスキルのログ表示
        SkillManager.instance.SkillDisplay(ExcelData_Skill.LogDisplayTiming.DefeatEnemy, false);

        //敵死亡時の晋那差分
        float def_time = 1.0f;
        //倒されたので死亡した際のログに変更に変更
        Window_Log.Add(enemy_data.name + StringTable.BATTLE_ENEMY_DEAD);
        // ボスは影消す
        if (obj_splash_ef.activeSelf)
        {
            obj_root_shadow.SetActive(false);
        }
        // Boss timeline, measured from this call: shaking starts at once; at 0.05 s the dissolve
        // runs from 1.2 to 0 over 1.4 s, green and blue drop to 0 (leaving a red tint) and the
        // shadow fades; the UI hides at 1.55 s, the drop happens at 2.05 s and both roots are
        // hidden at 2.35 s, which also ends _DeadShake.
        if (Data.isBoss)
        {
            StartCoroutine(_DeadShake());

            TaskManager.WaitAfterExec(0.05f, () =>
            {
                // iTween calls OnChangeDisValue by its name, so renaming that method stops the
                // dissolve without a compile error.
                iTween.ValueTo(gameObject, iTween.Hash("from", 1.2f, "to", 0.0f, "time", 1.4f, "onupdate", "OnChangeDisValue"));
                iTween.ColorTo(mesh_renderder_enemy.gameObject, iTween.Hash("g", 0.0f, "b", 0.0f, "time", 1.25f));
                iTween.ColorTo(mesh_renderder_shadow.gameObject, iTween.Hash("a", 0.0f, "time", 1.5f));
                TaskManager.WaitAfterExec(1.5f, () =>
                {
                    UiMainGame.RootEnemy.SetActive(false);
                });

                TaskManager.WaitAfterExec(2.0f, () =>
                {
                    MainGameManager.instance.SetDrop();
                    TaskManager.WaitAfterExec(0.3f, () =>
                    {
                        obj_root_enemy.SetActive(false);
                        obj_root_shadow.SetActive(false);
                    });
                });
            });

            AudioManager.Instance.PlaySe(AudioManager.SE.DeadBoss);
            def_time = 3.0f;
        }
        else
        {
            // ステータスバー消す
            // この見た目の方が見やすそうなのでさっきまで表示してた奴を初期化
            iTween.ColorTo(mesh_renderder_enemy.gameObject, iTween.Hash("a", 0.0f, "time", 0.3f));
            iTween.ColorTo(mesh_renderder_shadow.gameObject, iTween.Hash("a", 0.0f, "time", 0.3f));
            TaskManager.WaitAfterExec(0.3f, () =>
            {
                UiMainGame.RootEnemy.SetActive(false);
            });

            // A normal enemy drops items right away, while it is still fading.
            MainGameManager.instance.SetDrop();

            TaskManager.WaitAfterExec(0.3f, () =>
            {
                obj_root_enemy.SetActive(false);
                obj_root_shadow.SetActive(false);
            });
            AudioManager.Instance.PlaySe(AudioManager.SE.DeadEnemy);
        }

        return def_time;
    }

    /// <summary>
    /// Receives each tweened value from the boss dissolve and writes it to the material's
    /// "_DissolveVal" property.
    /// </summary>
    private void OnChangeDisValue(float _value)
    {
        mesh_renderder_enemy.material.SetFloat("_DissolveVal", _value);
    }

    public void Attack()
    {
        // While an ailment behaviour applies, the attack is skipped entirely, with no sound and no
        // AttackOfBrunch.
        if (Singleton<EnemyBehaviorManager>.instance.IsAilmentBehavior()) { return; }

        AudioManager.Instance.PlaySe(AudioManager.SE.AttakInEnemy);

        // 分岐後の行動に遷移する攻撃、状態異常などはこちら
        Singleton<EnemyBehaviorManager>.instance.AttackOfBrunch();
    }
    /// <summary>
    /// The tweens have zero duration and the roots are deactivated in the same call, so the enemy
    /// disappears at once.
    /// </summary>
    public void Clear()
    {
        iTween.ColorTo(mesh_renderder_enemy.gameObject, iTween.Hash("a", 0.0f, "time", 0.0f));
        iTween.ColorTo(mesh_renderder_shadow.gameObject, iTween.Hash("a", 0.0f, "time", 0.0f));

        obj_root_enemy.SetActive(false);
        obj_root_shadow.SetActive(false);
    }


    public void AttackMiss()
    {
        // After one second, the miss is logged and BattleManager is told the enemy attack has
        // ended with false.
        StartCoroutine(Method.WaitAfterExec(1.0f, () =>
        {
            Window_Log.Add(EnemyManager.Data.name + StringTable.BATTLE_PLAYER_NOTHIT, false);
            Singleton<BattleManager>.instance.ActionEnemyAttackEnd(false);
        }));
    }

    #region 状態異常
    /// <summary>
    /// Several flags may be passed at once; the log below is written only when exactly one of
    /// Paralysis, Poison, Sleep or Blindness is passed, so a Confusion or combined cure is silent.
    /// The _isdisplaylog argument is not read.
    /// </summary>
    public void CureStatusAilment(BattleManager.StatusAilment _cure_ailment, bool _isdisplaylog = false)
    {
        // Clearing a flag that is not set has no effect.
        status_ailment &= ~_cure_ailment;

        // Each index i maps to flag 2^i (i=0 -> 1, i=2 -> 4), whose count sits in the slot
        // GetStatusAilmentIndex gives (slot 0 is None).
        for (int i = 0; i < instance.ailment_cnt.Length - 1; i++)
        {
            // Builds the flag for bit i as a float power of two cast to int.
            BattleManager.StatusAilment s = (BattleManager.StatusAilment)(int)(Mathf.Pow(2, i));
            if ((_cure_ailment & s) == s)
            {
                ailment_cnt[BattleManager.GetStatusAilmentIndex(s)] = 0;
            }
        }

        switch (_cure_ailment)
        {
            case BattleManager.StatusAilment.Paralysis:
                Window_Log.Add(enemy_data.name + StringTable.BATTLE_CURE_PARALYSIS);
                break;
            case BattleManager.StatusAilment.Poison:
                Window_Log.Add(enemy_data.name + StringTable.BATTLE_CURE_POISON);
                break;
            case BattleManager.StatusAilment.Sleep:
                Window_Log.Add(enemy_data.name + StringTable.BATTLE_CURE_SLEEP);
                break;
            case BattleManager.StatusAilment.Blindness:
                Window_Log.Add(enemy_data.name + StringTable.BATTLE_CURE_BLINDNESS);
                break;
        }
    }
    /// <summary>
    /// An ailment already present only logs "already" and returns, so its remaining turn count is
    /// not refreshed.
    /// </summary>
    public void AddStatusAilment(BattleManager.StatusAilment _add_ailment)
    {
        if (IsStatusAilment(_add_ailment))
        {
            switch (_add_ailment)
            {
                case BattleManager.StatusAilment.Poison:
                    Window_Log.Add( EnemyManager.instance.enemy_data.name + StringTable.BATTLE_ALREADY_POISON );
                    break;
                case BattleManager.StatusAilment.Sleep:
                    Window_Log.Add(EnemyManager.instance.enemy_data.name + StringTable.BATTLE_ALREADY_SLEEP);
                    break;
                case BattleManager.StatusAilment.Paralysis:
                    Window_Log.Add(EnemyManager.instance.enemy_data.name + StringTable.BATTLE_ALREADY_PARALYSIS);
                    break;
                case BattleManager.StatusAilment.Confusion:
                    Window_Log.Add(EnemyManager.instance.enemy_data.name + StringTable.BATTLE_ALREADY_CONFUSION);
                    break;
                case BattleManager.StatusAilment.Blindness:
                    Window_Log.Add(EnemyManager.instance.enemy_data.name + StringTable.BATTLE_ALREADY_BLINDNESS);
                    break;
            }
            return;
        }
        switch (_add_ailment)
        {
            case BattleManager.StatusAilment.Poison:
                Window_Log.Add(EnemyManager.instance.enemy_data.name + StringTable.BATTLE_PLAYER_ADDPOISON);
                break;
            case BattleManager.StatusAilment.Sleep:
                // Sleep first removes Confusion and Poison, including their counts, before Sleep
                // is set.
                CureStatusAilment(BattleManager.StatusAilment.Confusion, false);
                CureStatusAilment(BattleManager.StatusAilment.Poison, false);
                 Window_Log.Add( EnemyManager.instance.enemy_data.name + StringTable.BATTLE_PLAYER_ADDSLEEP);
                break;
            case BattleManager.StatusAilment.Paralysis:
                 Window_Log.Add(EnemyManager.instance.enemy_data.name + StringTable.BATTLE_PLAYER_ADDPARALYSIS);
                break;
            case BattleManager.StatusAilment.Confusion:
                Window_Log.Add(EnemyManager.instance.enemy_data.name + StringTable.BATTLE_PLAYER_ADDCONFUSION);
                break;
            case BattleManager.StatusAilment.Blindness:
                Window_Log.Add(EnemyManager.instance.enemy_data.name + StringTable.BATTLE_PLAYER_ADDBLINDNESS);
                break;
        }

        // The turn count is set before the flag, both at the slot from GetStatusAilmentIndex.
        ailment_cnt[BattleManager.GetStatusAilmentIndex(_add_ailment)] = BattleCalc.GetAilmentCureTurn(BattleManager.GetStatusAilmentIndex(_add_ailment));
        status_ailment |= _add_ailment;
    }
    /// <summary>
    /// True only when every flag in the argument is set, so passing several flags tests them all
    /// together.
    /// </summary>
    public bool IsStatusAilment(BattleManager.StatusAilment _get_ailment)
    {
        return (status_ailment & _get_ailment) == _get_ailment;
    }
    #endregion

    #region Iない
    /// <summary>
    /// Repeats every 0.015 s for as long as the enemy root stays active, then restores the
    /// position. It ends only when something deactivates the root, as SetDead does 2.35 s after the
    /// start.
    /// </summary>
    public IEnumerator _DeadShake()
    {
        Vector3 pos_def = obj_root_enemy.transform.localPosition;
        while (obj_root_enemy.activeSelf)
        {
            // Each offset is drawn from -0.2 to 0.2 around the position saved at the start.
            obj_root_enemy.transform.SetLocalPosition(pos_def.x + Random.Range(-0.2f, SHAKE_ENEMY_POW), pos_def.y + Random.Range(-0.2f, SHAKE_ENEMY_POW), pos_def.z);

            yield return new WaitForSeconds(0.015f);
        }

        obj_root_enemy.transform.localPosition = pos_def;
    }
    #endregion

    /// <summary>
    /// Seven jitters 0.015 s apart (about 0.1 s) before the saved position is restored. It overlaps
    /// any shake already running, since each one restores its own saved position.
    /// </summary>
    public IEnumerator _Shake()
    {
        Vector3 pos_def = obj_root_enemy.transform.localPosition;
        for (int i = 0; i < 7; i++)
        {
            obj_root_enemy.transform.SetLocalPosition(pos_def.x + Random.Range(-0.2f, SHAKE_ENEMY_POW), pos_def.y + Random.Range(-0.2f, SHAKE_ENEMY_POW), pos_def.z);

            yield return new WaitForSeconds(0.015f);
        }

        obj_root_enemy.transform.localPosition = pos_def;
    }

    /// <summary>
    /// Draws ran_percent and one roll per ailment slot, each in 0..1.
    /// </summary>
    public void SetRandomVal()
    {
        ran_percent = Random.value;
        for (int i = 0; i < ran_status_ailment.Length; i++)
        {
            ran_status_ailment[i] = Random.value;
        }
    }

    /// <summary>
    /// Called each frame from DoUpdate. STAND makes the enemy breathe by scaling it; FLY bobs it
    /// vertically.
    /// </summary>
    public void EnemyStandbyMove()
    {
        switch (Data.unit_type)
        {
            case ExcelData_Enemy.UnitType.STAND:
                const float MAX_SCALE_EXTENTION = 0.07f;
                const float TIME = 1.2f;
                // This gives a tolerance of scale × 0.07 × 0.03; with scale 1 it is 0.0021.
                float continuous_scale = (scale_enemy * ( 1.0f + MAX_SCALE_EXTENTION ) - scale_enemy) * 0.03f;
                Vector2 enemy_scale_offset = new Vector2(0.5f, 1.0f);

                float time_ping_pong = Mathf.PingPong(Time.time * TIME, 2.0f);
                // Sin times cos equals 0.5 × sin(2t), so over the 0..2 ping-pong range the
                // extension peaks at 0.5 × 0.07 = 0.035.
                float extention_scale = Mathf.Sin(time_ping_pong) * Mathf.Cos(time_ping_pong) * MAX_SCALE_EXTENTION;

                // X grows by half the extension and Y by the full amount; Z becomes 1 and is then
                // multiplied by scale_enemy like X and Y.
                Vector3 loc_scale_target = new Vector3(extention_scale * enemy_scale_offset.x, extention_scale * enemy_scale_offset.y) + Vector3.one;

                Vector3 cur_enemy_loc_scale = obj_root_enemy.transform.localScale;


                // The scale is written only when the current X is already within the tolerance of
                // the target, so a larger change made elsewhere, such as a tween or a new size, is
                // not overwritten.
                if ( Mathf.Abs( cur_enemy_loc_scale.x - (loc_scale_target * scale_enemy).x ) <= continuous_scale)
                {
                    obj_root_enemy.transform.localScale = loc_scale_target * scale_enemy;
                }
                break;
            case ExcelData_Enemy.UnitType.FLY:
                const float MAX_BOUND = 0.005f;
                const float FLY_TIME = 1.0f;

                // The offset is added to the world position on every call, so the distance moved
                // per second depends on the frame rate.
                Vector3 bound = new Vector3(0.0f, Mathf.Cos(Time.time * FLY_TIME) * MAX_BOUND);
                obj_root_enemy.transform.position += bound;
                break;
        }
    }



    /// <summary>
    /// Creates the single BattleEnemyData object that SetData later fills, and hides the enemy
    /// until it is set up.
    /// </summary>
    public override void DoInit()
    {
        enemy_data = new BattleEnemyData();
        transform.SetLocalPosition(DEF_POS);
        obj_root_enemy.SetActive(false);
        obj_root_shadow.SetActive(false);
    }

    public override void DoUpdate()
    {
        // The idle motion stops as soon as BattleManager reports the battle has ended.
        if( !BattleManager.IsEnd )
        {
            EnemyStandbyMove();
        }
    }
}
