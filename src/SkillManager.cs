/*
 * Collects passive skills from the player's equipped items, and from a friend's three weapon slots
 * when a friend is set, into lists sorted by skill id. Walking, battle and drop code then query
 * these lists, and each query scans them for one skill family. The family of an id is id / 100
 * floored, read by GetSkilltype, and a skill's tier picks an entry from a small table inside each
 * method. Almost every query rebuilds its list first, so answers follow the current equipment;
 * AbsorptionSkill alone reads whatever list the last rebuild left behind. Results come back as
 * multipliers, offsets or counts, or are applied directly through PlayerManager and EnemyManager,
 * with skill names sent to the skill log window. Chance checks compare
 * EnemyManager.instance.Ran_Percent against a threshold and, on some paths, call SetRandomVal
 * afterwards.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using static ExcelData_Skill;
using static ExcelData_Item;
using static ExcelData_Enemy;

/// <summary>
/// スキル計算
/// 歩行、戦闘、ドロップに適応される
/// </summary>
public class SkillManager : CommonLib.Singleton<SkillManager>
{

    /// <summary>
    /// スキルデータクラス
    /// </summary>
    public class SkillData
    {
        /// <summary>
        /// Table row found by skill id; its id is what every query matches, and its range and
        /// timing drive the list filters and SkillDisplay.
        /// </summary>
        public ExcelData_Skill.SkillData skillData;
        //パッシブ効果を受ける防具
        public Item._Data equipItemData;
    }

    /// <summary>
    /// スキルIDリスト
    /// </summary>
    public enum Skill
    {
        /// <summary>
        /// Each id divided by 100 and floored gives its SkillType number, so 421 falls in family 4
        /// and 2503 in family 25. Within a family the _1, _2 and _3 suffixes select entries 0, 1
        /// and 2 of the three-entry tables in the query methods. A new id therefore has to sit
        /// inside the right hundred, or GetSkilltype will route it to another family.
        /// </summary>
        None = 0,

        //状態異常
        Add_StatusAilment_Blindness = 101,      // 相手の状態異常を「暗闇」状態にする確率ＵＰ
        Add_StatusAilment_Paralysis = 102,      // 相手の状態異常を「麻痺」状態にする確率ＵＰ
        Add_StatusAilment_Sleep = 103,          // 相手の状態異常を「睡眠」状態にする確率ＵＰ
        Add_StatusAilment_Confusion = 104,      // 相手の状態異常を「混乱」状態にする確率ＵＰ
        /// <summary>
        /// GetAddAilment's 2^(n-1) rule would turn this id into 64, so that method maps it to
        /// Poison by comparing the id directly.
        /// </summary>
        Add_StatusAilment_Poison = 107,         // 相手の状態異常を「毒」状態にする確率ＵＰ

        //耐性
        Tolerance_StatusAilment_Blindness = 201,   // 状態異常「暗闇」にかかる確率を下げる
        Tolerance_StatusAilment_Paralysis = 202,   // 状態異常「麻痺」にかかる確率を下げる
        Tolerance_StatusAilment_Sleep = 203,       // 状態異常「睡眠」にかかる確率を下げる
        Tolerance_StatusAilment_Confusion = 204,   // 状態異常「混乱」にかかる確率を下げる
        Tolerance_StatusAilment_Poison = 207,      // 状態異常「毒」にかかる確率を下げる

        //ゴールドレート
        GetGoldRateUp_1 = 300,                // 手に入るゴールドの割合を高くする
        GetGoldRateUp_2 = 301,                // 手に入るゴールドの割合を高くする
        GetGoldRateUp_3 = 302,                // 手に入るゴールドの割合を高くする

        //安心感UP
        ComplacentPercentUp_1 = 421,         // 安心補正UP
        ComplacentPercentUp_2 = 422,         // 安心補正UP
        ComplacentPercentUp_3 = 423,         // 安心補正UP

        //ピンチ補正UP
        ComplacentPercentUpPinch_1 = 424,         // ピンチ補正UP
        ComplacentPercentUpPinch_2 = 425,         // ピンチ補正UP
        ComplacentPercentUpPinch_3 = 426,         // ピンチ補正UP

        //自動回復
        Auto_Recovery_HP = 500,                 // 歩行毎に最大HPに対する割合のHPが回復
        Auto_Recovery_MP = 501,                 // 歩行毎に最大MPに対する割合のMPが回復

        //デバフ
        Debuff_Attack_1 = 600,                 // 敵の攻撃力を下げる
        Debuff_Attack_2 = 601,                 // 敵の攻撃力を下げる
        Debuff_Attack_3 = 602,                 // 敵の攻撃力を下げる
        Debuff_Defence_1 = 603,                // 敵の防御力を下げる
        Debuff_Defence_2 = 604,                // 敵の防御力を下げる
        Debuff_Defence_3 = 605,                // 敵の防御力を下げる
        Debuff_MagicAttack_1 = 606,            // 敵の魔法攻撃力を下げる
        Debuff_MagicAttack_2 = 607,            // 敵の魔法攻撃力を下げる
        Debuff_MagicAttack_3 = 608,            // 敵の魔法攻撃力を下げる
        Debuff_MagicDefence_1 = 609,           // 敵の魔法防御力を下げる
        Debuff_MagicDefence_2 = 610,           // 敵の魔法防御力を下げる
        Debuff_MagicDefence_3 = 611,           // 敵の魔法防御力を下げる
        Debuff_Speed_1 = 612,                  // 敵の敏捷力を下げる
        Debuff_Speed_2 = 613,                  // 敵の敏捷力を下げる
        Debuff_Speed_3 = 614,                  // 敵の敏捷力を下げる

        //ターゲットカーソル
        CursorSizeUp = 700,                 //カーソルが大きくなる
        CursorSpeedsDown = 701,                 //カーソルの速度が遅くなる

        //吸収効果
        Absorption_HP = 800,                 //与えたダメージに応じてHPが回復
        Absorption_MP = 801,                 //与えたダメージに応じてMPが回復
        Absorption_HP_MP = 802,                 //与えたダメージに応じてHPMPが回復

        //エンカウント率
        EncountUpEnemy_1 = 900,                 //エンカウント率が上がる
        EncountUpEnemy_2 = 901,                 //エンカウント率が上がる
        EncountUpEnemy_3 = 902,                 //エンカウント率が上がる
        EncountDownEnemy_1 = 903,                 //エンカウント率が下がる
        EncountDownEnemy_2 = 904,                 //エンカウント率が下がる
        EncountDownEnemy_3 = 905,                 //エンカウント率が下がる

        EncountUpGold_1 = 906,                //ゴールド
        EncountUpGold_2 = 907,                //ゴールド
        EncountUpGold_3 = 908,                //ゴールド
        EncountDownGold_1 = 909,                //ゴールド
        EncountDownGold_2 = 910,                //ゴールド
        EncountDownGold_3 = 911,                //ゴールド
        EncountUpItem_1 = 912,                 //アイテム
        EncountUpItem_2 = 913,                 //アイテム
        EncountUpItem_3 = 914,                 //アイテム
        EncountDownItem_1 = 915,                 //アイテム
        EncountDownItem_2 = 916,                 //アイテム
        EncountDownItem_3 = 917,                 //アイテム

        //受動
        JustGuard_1 = 2001,                 //ジャストガードの發動確率が上がる
        JustGuard_2 = 2002,                 //ジャストガードの發動確率が上がる
        JustGuard_3 = 2003,                 //ジャストガードの發動確率が上がる
        ShieldCounter_1 = 2004,                 //ガード成功時に相手にダメージ（小）
        ShieldCounter_2 = 2005,                 //ガード成功時に相手にダメージ（中）
        ShieldCounter_3 = 2006,                 //ガード成功時に相手にダメージ（大）
        /// <summary>
        /// UseMpDown handles these reducing tiers and the free-cast tiers 2104 to 2106 in one pass.
        /// </summary>
        Use_Mp_Down_1 = 2101,                 //魔法攻撃時、消費MPが減る
        Use_Mp_Down_2 = 2102,                 //魔法攻撃時、消費MPが減る
        Use_Mp_Down_3 = 2103,                 //魔法攻撃時、消費MPが減る
        Use_MP_None_1 = 2104,                 //魔法攻撃時、MPを消費しない
        Use_MP_None_2 = 2105,                 //魔法攻撃時、MPを消費しない
        Use_MP_None_3 = 2106,                 //魔法攻撃時、MPを消費しない
        /// <summary>
        /// MaxAttackPlus and AttackCountPlus take only the highest tier present, adding 1, 2 or 3;
        /// copies do not stack.
        /// </summary>
        MaxHitCntPlus_1 = 2201,                 //最大攻撃回数が増加
        MaxHitCntPlus_2 = 2202,                 //最大攻撃回数が増加
        MaxHitCntPlus_3 = 2203,                 //最大攻撃回数が増加
        AttackCntPlus_1 = 2301,                 //攻撃回数が増加
        AttackCntPlus_2 = 2302,                 //攻撃回数が増加
        AttackCntPlus_3 = 2303,                 //攻撃回数が増加
        /// <summary>
        /// NullityDamageGuard cancels any hit of at most 10, 15 or 20 damage, by the highest tier
        /// present.
        /// </summary>
        NullityDamage_1 = 2401,                 //相手の攻撃ダメージを無効化
        NullityDamage_2 = 2402,                 //相手の攻撃ダメージを無効化
        NullityDamage_3 = 2403,                 //相手の攻撃ダメージを無効化
        /// <summary>
        /// SpecialGageUp adds 0.1, 0.2 or 0.3 to a multiplier of 1 per entry.
        /// </summary>
        SpecialGageUp_1 = 2501,                 //スペシャルゲージが溜まる量が増加
        SpecialGageUp_2 = 2502,                 //スペシャルゲージが溜まる量が増加
        SpecialGageUp_3 = 2503,                 //スペシャルゲージが溜まる量が増加
        /// <summary>
        /// SpecialAttackDamageUp adds 1.5, 2.0 or 2.5 to a base of 1 per entry.
        /// </summary>
        SpecialAttackUp_1 = 2601,
        SpecialAttackUp_2 = 2602,
        SpecialAttackUp_3 = 2603,

        //敵を倒し時回復
        DefeatEnemyCureHP_1 = 2701,                 //敵を倒した時HPが回復
        DefeatEnemyCureHP_2 = 2702,                 //敵を倒した時HPが回復
        DefeatEnemyCureHP_3 = 2703,                 //敵を倒した時HPが回復
        DefeatEnemyCureMP_1 = 2704,                 //敵を倒した時MPが回復
        DefeatEnemyCureMP_2 = 2705,                 //敵を倒した時MPが回復
        DefeatEnemyCureMP_3 = 2706,                 //敵を倒した時MPが回復

        //攻撃回数に応じてダメージアップ
        TensionAttackUp = 2801,                 //攻撃回数に応じてダメージアップ

        //ダメージを受ける度ダメージアップ
        DamageAttackUp = 2901,                 //ダメージを受ける度ダメージアップ

        //経験値ゲット量Up
        GetExpRateUp_1 = 3001,                 //経験値ゲット量Up
        GetExpRateUp_2 = 3002,                 //経験値ゲット量Up
        GetExpRateUp_3 = 3003,                 //経験値ゲット量Up

        //消費に応じて単体ダメージアップ
        ConsumptionMpAttack_1 = 3100,                 //MP消費に応じて単体ダメージアップ
        ConsumptionMpAttack_2 = 3101,                 //MP消費に応じて単体ダメージアップ
        ConsumptionMpAttack_3 = 3102,                 //MP消費に応じて単体ダメージアップ
        ConsumptionHpAttack_1 = 3103,                //HP消費に応じて単体ダメージアップ（HPが足りない場合使用不可）
        ConsumptionHpAttack_2 = 3104,                 //HP消費に応じて単体ダメージアップ（HPが足りない場合使用不可）
        ConsumptionHpAttack_3 = 3105,                 //HP消費に応じて単体ダメージアップ（HPが足りない場合使用不可）

        //属性ダメージアップ
        ElementDamageUp_1 = 3200,                 //属性ダメージアップ（ディザスターブレード）
        ElementDamageUp_2 = 3201,                 //属性ダメージアップ（ソウルイーター）
        ElementDamageUp_3 = 3202,                 //属性ダメージアップ（スターライトボウ）

        //フレンドガード
        FriendGuard_1 = 3300, // フレンドガード確率UP
        FriendGuard_2 = 3301, // フレンドガード確率UP
        FriendGuard_3 = 3302, // フレンドガード確率UP

        //種族特攻
        Burst_Spirit = 3400,                    //精霊族敵にダメージがAdUp
        Burst_Devil = 3401,                     //魔族敵にダメージがAdUp
        Burst_Bird = 3402,                      //鳥類敵にダメージがAdUp
        Burst_Human = 3403,                     //人類敵にダメージがAdUp
        Burst_Beast = 3404,                     //獣類敵にダメージがAdUp
        Burst_Machine = 3405,                   //人機械類敵にダメージがAdUp
        Burst_Dragon = 3406,                    //竜族敵にダメージがAdUp
        Burst_Fairy = 3407,                     //妖精族敵にダメージがAdUp
        Burst_Undead = 3408,                    //死霊族敵にダメージがAdUp
        Burst_Aqua = 3409,                      //アクア族敵にダメージがAdUp
        Burst_Magician = 3410,                  //魔法人型敵にダメージがAdUp
        Burst_Plant = 3411,                     //植物族敵にダメージがAdUp
        Burst_Insect = 3412,                    //虫族敵にダメージがAdUp
        /// <summary>
        /// Paired with Race.ROCK in BurstRaceSkill.
        /// </summary>
        Burst_Rock = 3413,

        //見た目を増やす
        AddAppearance_MuniMuni = 3500,       //ムートン魔王見た目を増やす
        AddAppearance_MuniRin = 3501,       //ムートン魔王と王女の見た目を増やす
    }


    /// <summary>
    /// Numbered to match id / 100: members 1 to 9 cover ids in the 100s to 900s, GrowStatus_1 to
    /// GrowStatus_8 take 10 to 17 for ids 1000 to 1799, and Shield restarts at 20 for the 2000s.
    /// Inserting or reordering a member shifts every implicit value after it and breaks that
    /// mapping for all later families.
    /// </summary>
    public enum SkillType
    {
        None = 0,

        AddStatusAilment = 1,   //状態異常系
        StatusSkill,            //状態異常耐性系
        AddDropPer,             //ドロップ確率系
        ComplacentUp,           //安心感UP系
        WalkAction,             //歩行時に発動する効果
        Debuff,                 //敵にデバフを掛ける
        TargetCursor,           //ターゲットカーソルに影響する効果
        Absorption,             //吸収モーション
        EnCount,//エンカウント
        /// <summary>
        /// Ids in these families are decoded digit by digit in CalcSkillStatus; the family number
        /// only decides that they are handled there.
        /// </summary>
        GrowStatus_1,//ステータス成長システム・独立した計算式
        GrowStatus_2,
        GrowStatus_3,
        GrowStatus_4,
        GrowStatus_5,
        GrowStatus_6,
        GrowStatus_7,
        GrowStatus_8,

        //戦闘に適応させるスキル
        Shield = 20,      //ジャストガードの確率上昇
        MpCurrent,        //消費MPが減るスキル
        MaxHitCntPlus,    //最大攻撃回数が増加
        AttackCntPlus,    //攻撃回数が増加
        NullityDamage,    //相手の攻撃ダメージを無効化
        SpecialGageUp,    //スペシャルゲージが溜まる量が増加
        SpecialAttackUp,  //スペシャルアタックのダメージアップ
        DefeatEnemyCure,  //敵を倒し時HPMPが回復
        TensionAttackUp,  //攻撃回数に応じてダメージアップ
        DamageAttackUp,    //ダメージを受ける度ダメージアップ
        UpGetExpRate,      //経験値ゲット量Up
        Consumption,       //消費に応じて単体ダメージアップ
        ElementDamageUp,  //属性ダメージアップ
        FriendGuard,        //フレンドガード
        BurstRace,         //種族特攻
        /// <summary>
        /// Resolves to 35, matching ids 3500 and 3501.
        /// </summary>
        AddAppearance,      //見た目を増やす
    }

    /// <summary>
    /// Player stat changes from growth skills, rebuilt from zero by CalcSkillStatus on each read of
    /// Skill_Status_Offset.
    /// </summary>
    Status_Base skill_status_offset;
    /// <summary>
    /// Enemy stat cuts for the debuff being applied; replaced by ClearSkillOffsetStatus at the
    /// start of every AddEnemyDebuffSkill call, so no cut carries over into the next call.
    /// </summary>
    Status_Base enemy_skill_status_offset;

    /// <summary>
    /// Every accepted skill entry from the player's equipment, copies kept, sorted by id; a new
    /// list object is assigned on each CheckSkillDataList call.
    /// </summary>
    List<SkillData> skillDataList = new List<SkillData>();
    /// <summary>
    /// skillDataList with repeated skills dropped; read only by SkillDisplay.
    /// </summary>
    List<SkillData> skillDataNoDuplicationList = new List<SkillData>();

    /// <summary>
    /// Weapon-range skills from the friend's three weapons, copies kept; left empty when there is
    /// no friend.
    /// </summary>
    List<SkillData> skillDataListFriend = new List<SkillData>();
    /// <summary>
    /// Friend list with repeats dropped; read only by SkillDisplayFriend.
    /// </summary>
    List<SkillData> skillDataFriendNoDuplicationList = new List<SkillData>();

    public SkillManager()
    {
    }

    /// <summary>
    /// Each read rebuilds the skill list and all growth offsets before returning, so the result
    /// follows current equipment and base status, at the cost of a full rebuild per read.
    /// </summary>
    public Status_Base Skill_Status_Offset
    {
        get
        {
            CalcSkillStatus();
            return skill_status_offset;
        }
    }

    /// <summary>
    /// スキルリストの更新
    /// パッシブ効果適応の防具から取得
    /// </summary>
    public void CheckSkillDataList()
    {
        // A new list rather than Clear, so a reference to the previous list held elsewhere keeps
        // its old contents.
        skillDataList = new List<SkillData>();

        // One pass per equipment slot; each entry is a key that ItemManager.GetItemData resolves
        // to the equipped item.
        foreach (var _data in PlayerManager.ArrayEquip)
        {
            // An empty slot has nothing to look up.
            if (_data.Length <= 0)
            {
                continue;
            }

            Item._Data itemdata = null;

            itemdata = ItemManager.GetItemData(_data);
            // The current weapon is looked up on every pass; its equip_type is what Weapon-range
            // skills are compared against below.
            Item._Data weapondata = ItemManager.GetItemData(PlayerManager.CurrentWeaponGuid) ;
            ItemData weaponItemdata = DatabaseManager.Item.GetItemDataAtId(weapondata.item_id);

            // Counts the skill slots accepted from this item so far; the check below reads it when
            // the second slot comes up.
            int cnt = 0;
            // Below the item's level cap, reaching the second slot skips it, and because cnt then
            // stays at 1 every later slot is skipped as well. At the cap all slots pass. So an
            // item at level 3 of cap 5 with skills A, B and C contributes only A.
            foreach (var skill_id in itemdata.ItemData.array_skill_id)
            {
                //装備がエクスパンションタイプのものでレベルが状態でなければ除く
                if (cnt == 1 && itemdata.level != itemdata.GetLevelCap())
                {
                    continue;
                }
                cnt++;      //2枠目はレベル条件で追加制限する

                SkillData data = new SkillData();
                data.equipItemData = itemdata;
                data.skillData = DatabaseManager.Skill.GetDataAtId(skill_id);

                // A slot whose lookup yields a row with id 0 is treated as holding no skill.
                if(data.skillData.id == 0)
					continue;
                    
                //使用する装備の種類がおかしいものを外す
                if (data.skillData.range != SkillUseRange.All)
                {
                    // A range of All passes untouched. Otherwise a Weapon-range skill first needs
                    // this item's equip_type to equal the current weapon's, and then every ranged
                    // skill, Weapon included, must have a range whose integer value equals the
                    // item category's integer value, so SkillUseRange and the category enum have
                    // to stay numbered alike.
                    if (data.skillData.range == SkillUseRange.Weapon && weapondata.equip_type != data.equipItemData.equip_type)
                    {
                        continue;
                    }
                    //武器カテゴリ・防具カテゴリ・アクセサリカテゴリが合ってない場合くくる
                    if ((int)data.skillData.range != (int)itemdata.ItemData.category)
                    {
                        continue;
                    }
                }
                // Entries go in slot order here; the sort at the end puts them in id order.
                skillDataList.Add(data);
            }
            //エンチャントIDが-1以外 or  null 。つまりエンチャントが掛かってる
            if (itemdata.enchant_id != -1)
            {
                // An enchant contributes a skill taken from the enchant item's own table row,
                // attached to the equipped item it sits on.
                ItemData data = DatabaseManager.Item.GetItemDataAtId(itemdata.enchant_id);
                // Only index 0 of the enchant row is read; any further skills listed there are
                // ignored.
                int skill_id = data.array_skill_id[0];

                SkillData skilldata = new SkillData();
                skilldata.equipItemData = itemdata;
                skilldata.skillData = DatabaseManager.Skill.GetDataAtId(skill_id);

                //使用する装備の種類がおかしいものを外す
                if (skilldata.skillData.range != SkillUseRange.All)
                {
                    // The same range filters as above; continue here leaves this equipment slot
                    // and moves on to the next one.
                    if (skilldata.skillData.range == SkillUseRange.Weapon && weapondata.equip_type != skilldata.equipItemData.equip_type)
                    {
                        continue;
                    }
                    //武器カテゴリ・防具カテゴリ・アクセサリカテゴリが合ってない場合くくる
                    if ((int)skilldata.skillData.range != (int)itemdata.ItemData.category)
                    {
                        // Logs the skill name, its range and the item's category before the
                        // enchant skill is dropped.
                        Debug.Log("名前" + skilldata.skillData.name + "範囲" + skilldata.skillData.range + "  装備" + itemdata.ItemData.category);
                        continue;
                    }
                }
                // Added after the item's own skills; the sort below reorders it by id.
                skillDataList.Add(skilldata);
            }
        }
        //有効スキルをID順にソート
        skillDataList.Sort(SkillIdCompare);
    }

    /// <summary>
    /// 重複なしのスキルリストの更新
    /// 主人公スキル用
    /// </summary>
    private void CheckNoDuplicationSkillDataList()
    {
        // Rebuilds skillDataList first, so the reduced list always reflects current equipment.
        CheckSkillDataList();

        //スキルの重複を調べる
        skillDataNoDuplicationList.Clear();

        // Keeps the first entry of each skill in id order and drops the rest. List.Sort is not
        // stable, so when a skill is equipped twice, which item's entry survives is not fixed.
        foreach (var skillData in skillDataList)
        {
            bool isCheck = false;

            // Linear scan of what has been kept so far; two entries count as the same skill when
            // their skillData values compare equal.
            for (int i = 0; i < skillDataNoDuplicationList.Count; i++)
            {
                //既にリストにあるスキルなら弾く
                if (skillDataNoDuplicationList[i].skillData != skillData.skillData)
                {
                    continue;
                }

                isCheck = true;
                break;
            }

            if (isCheck) continue;

            skillDataNoDuplicationList.Add(skillData);
        }
        //重複除去したものをIDソート
        skillDataNoDuplicationList.Sort(SkillIdCompare);
    }

    /// <summary>
    /// スキルリストの更新
    /// パッシブ効果適応の防具から取得
    /// </summary>
    private void CheckSkillDataListFriend()
    {
        // A new list each call; with no friend it stays empty and every friend query gives the
        // same result as having no skills.
        skillDataListFriend = new List<SkillData>();
        if (PlayerManager.FriendData == null)
        {
            return;
        }
        // Exactly three weapon slots are read, and GetFriendItemData(i) supplies each one's item
        // data.
        for (int i = 0; i < 3; i++)
        {
            string guid = PlayerManager.FriendData.ArrayWeaponData[i];
            Item._Data itemdata = PlayerManager.FriendData.GetFriendItemData(i);
            int cnt = 0;
            // Same second-slot rule as CheckSkillDataList: below the level cap only the first
            // skill counts.
            foreach (var skill_id in itemdata.ItemData.array_skill_id)
            {
                //装備がエクスパンションタイプのものでレベルが状態でなければ除く
                if (cnt == 1 && itemdata.level != itemdata.GetLevelCap())
                {
                    continue;
                }
                cnt++;      //2枠目はレベル条件で追加制限する

                SkillData data = new SkillData();
                data.equipItemData = itemdata;
                data.skillData = DatabaseManager.Skill.GetDataAtId(skill_id);

                // Only Weapon-range skills are kept for the friend; no equip_type or category
                // check and no enchant lookup happen on this path.
                if (data.skillData.range == SkillUseRange.Weapon)
                {
                    skillDataListFriend.Add(data);
                }
            }
        }
        //有効スキルをID順にソート
        skillDataListFriend.Sort(SkillIdCompare);
    }

    /// <summary>
    /// 重複なしのスキルリストの更新
    /// 主人公スキル用
    /// </summary>
    private void CheckNoDuplicationSkillDataListFriend()
    {
        // Rebuilds the friend list first, then reduces it exactly as
        // CheckNoDuplicationSkillDataList does for the player.
        CheckSkillDataListFriend();
        //スキルの重複を調べる
        skillDataFriendNoDuplicationList.Clear();
        foreach (var skillData in skillDataListFriend)
        {
            bool isCheck = false;

            for (int i = 0; i < skillDataFriendNoDuplicationList.Count; i++)
            {
                //既にリストにあるスキルなら弾く
                if (skillDataFriendNoDuplicationList[i].skillData != skillData.skillData)
                {
                    continue;
                }

                isCheck = true;
                break;
            }

            if (isCheck) continue;

            skillDataFriendNoDuplicationList.Add(skillData);
        }
        //重複除去したものをIDソート
        skillDataFriendNoDuplicationList.Sort(SkillIdCompare);
    }

    /// <summary>
    /// Sort order for every list: ascending skill id.
    /// </summary>
    private int SkillIdCompare(SkillData a, SkillData b)
    {
        // Ids stay in the thousands, so the subtraction cannot overflow.
        return a.skillData.id - b.skillData.id;
    }

    /// <summary>
    /// 使用した武器のスキルを表示する
    /// </summary>
    /// <param name="_timing">Timing.</param>
    public void SkillDisplay(LogDisplayTiming _timing, bool isDuplication = false)
    {
        //1スキル当たりの時間
        float time_per_skill = 0.25f;

        //初期化
        CheckNoDuplicationSkillDataList();
        // Counts only entries whose timing matches, so the first match is scheduled with delay 0
        // and each further one 0.25 s after the previous: three matches are logged at 0, 0.25 and
        // 0.5 s.
        int cnt = 0;
        // Both lists were just rebuilt by the call above, so isDuplication true logs every
        // equipped copy and false logs one line per skill.
        foreach (var data in isDuplication ? skillDataList : skillDataNoDuplicationList)
        {
            if (_timing != data.skillData.timing)
                continue;

            // Copied into a local so each delayed callback logs its own entry.
            var tmpData = data;
            TaskManager.WaitAfterExec(time_per_skill * cnt, () =>
            {
                AddSkillLog(tmpData);
            });

            cnt++;
        }
    }

    /// <summary>
    /// フレンドスキル発動
    /// </summary>
    /// <param name="_timing"></param>
    /// <param name="isDuplication"></param>
    public void SkillDisplayFriend(LogDisplayTiming _timing, bool isDuplication = false)
    {
        //1スキル当たりの時間
        float time_per_skill = 0.25f;

        //初期化
        CheckNoDuplicationSkillDataListFriend();
        // Same staggering as SkillDisplay, over the friend's weapon skills.
        int cnt = 0;
        foreach (var data in isDuplication ? skillDataListFriend : skillDataFriendNoDuplicationList)
        {
            if (_timing != data.skillData.timing)
                continue;

            // Local copy for the delayed callback; the true flag marks the line as a friend skill.
            var tmpData = data;
            TaskManager.WaitAfterExec(time_per_skill * cnt, () =>
            {
                AddSkillLog(tmpData, true);
            });

            cnt++;
        }
    }

    /// <summary>
    /// スキルの確認(自分自身)
    /// </summary>
    public void DebugAllSkill()
    {
        // Rebuilds and dumps the player's list, one line per entry with its equip type, to the
        // Unity console; as a side effect skillDataList is replaced.
        CheckSkillDataList();
        string skillLog = string.Empty;
        foreach (var data in skillDataList)
        {
            skillLog += "【装備タイプ】" + data.equipItemData.equip_type + " : ";
            skillLog += data.skillData.text;
            skillLog += "\n";
        }
        Debug.Log(skillLog);

        // The friend's list is rebuilt and dumped the same way after the player's.
        CheckSkillDataListFriend();
        skillLog = "【フレンドスキル】";
        skillLog += "\n";
        foreach (var data in skillDataListFriend)
        {
            skillLog += "【装備タイプ】" + data.equipItemData.equip_type + " : ";
            skillLog += data.skillData.text;
            skillLog += "\n";
        }
        Debug.Log(skillLog);
    }

    /// <summary>
    /// スキルを使用した時をログに表示する
    /// </summary>
    /// <param name="_skill"></param>
    private void AddSkillLog(SkillData _skill, bool _isFriendSkill = false)
    {
        // Every skill log line goes through here; only the name and the friend flag are passed on.
        Window_SkillLog.Add(_skill.skillData.name, _isFriendSkill);
    }

    /// <summary>
    /// 歩行によって効果が起こるスキル
    /// </summary>
    public void SkillWalk()
    {
        //最大HP・最大MPの何割なのか
        float recovery_percent = 0.01f;

        // Rebuilt on every step so recovery follows the current equipment.
        CheckSkillDataList();

        // Uses the list with copies kept, so two equipped copies of a recovery skill heal twice
        // per step.
        foreach (var data in skillDataList)
        {
            //歩行スキルでなければ弾く
            if (GetSkilltype(data.skillData.id) != SkillType.WalkAction)
            {
                continue;
            }

            switch ((Skill)data.skillData.id)
            {
                case Skill.Auto_Recovery_HP:
                    {
                        // Rounded up, so any positive base max HP heals at least 1: base HP 250
                        // gives 2.5, healed as 3.
                        int recovery_val = Mathf.CeilToInt(PlayerManager.BaseStatus.hp * recovery_percent);
                        // SetRecovery takes the HP amount first and the MP amount second.
                        PlayerManager.instance.SetRecovery(recovery_val, 0);
                    }
                    break;
                case Skill.Auto_Recovery_MP:
                    {
                        int recovery_val = Mathf.CeilToInt(PlayerManager.BaseStatus.mp * recovery_percent);
                        PlayerManager.instance.SetRecovery(0, recovery_val);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// 相手にデバフをかける
    /// ０ターンスキル
    /// </summary>
    public void AddEnemyDebuffSkill(int _skillid = 0)
    {
        //固有スキルは先にクリアする
        ClearSkillOffsetStatus();

        //ランダム幅
        float rn_per_1 = 0.1f;
        float rn_per_2 = 0.2f;
        float rn_per_3 = 0.3f;

        // Each applied debuff lasts this many turns, written into the enemy's counter for that
        // stat.
        int turn = 5;

        string debuff_name = string.Empty;

        // Exactly one stat is cut per call, by 10%, 20% or 30% of the enemy's current stat
        // truncated toward zero: atk 123 at tier 2 gives 24.6, an offset of -24. Any id outside
        // these cases, including the default 0, leaves every offset at zero.
        switch ((SkillManager.Skill)_skillid)
        {
            //雷撃
            case SkillManager.Skill.Debuff_Attack_1:
                debuff_name = "攻撃力";
                enemy_skill_status_offset.atk -= (int)(EnemyManager.Data.atk * rn_per_1);
                break;
            //嵐撃
            case SkillManager.Skill.Debuff_Attack_2:
                debuff_name = "攻撃力";
                enemy_skill_status_offset.atk -= (int)(EnemyManager.Data.atk * rn_per_2);
                break;
            //絶撃
            case SkillManager.Skill.Debuff_Attack_3:
                debuff_name = "攻撃力";
                enemy_skill_status_offset.atk -= (int)(EnemyManager.Data.atk * rn_per_3);
                break;
            //氷柱
            case SkillManager.Skill.Debuff_Defence_1:
                debuff_name = "防御力";
                enemy_skill_status_offset.def -= (int)(EnemyManager.Data.def * rn_per_1);
                break;
            //吹雪
            case SkillManager.Skill.Debuff_Defence_2:
                debuff_name = "防御力";
                enemy_skill_status_offset.def -= (int)(EnemyManager.Data.def * rn_per_2);
                break;
            //永遠
            case SkillManager.Skill.Debuff_Defence_3:
                debuff_name = "防御力";
                enemy_skill_status_offset.def -= (int)(EnemyManager.Data.def * rn_per_3);
                break;
            case SkillManager.Skill.Debuff_MagicAttack_1:
                debuff_name = "魔法攻撃力";
                enemy_skill_status_offset.mat -= (int)(EnemyManager.Data.mat * rn_per_1);
                break;
            case SkillManager.Skill.Debuff_MagicAttack_2:
                debuff_name = "魔法攻撃力";
                enemy_skill_status_offset.mat -= (int)(EnemyManager.Data.mat * rn_per_2);
                break;
            case SkillManager.Skill.Debuff_MagicAttack_3:
                debuff_name = "魔法攻撃力";
                enemy_skill_status_offset.mat -= (int)(EnemyManager.Data.mat * rn_per_3);
                break;
            //箴言
            case SkillManager.Skill.Debuff_MagicDefence_1:
                debuff_name = "魔法防御力";
                enemy_skill_status_offset.mdf -= (int)(EnemyManager.Data.mdf * rn_per_1);
                break;
            //説法
            case SkillManager.Skill.Debuff_MagicDefence_2:
                debuff_name = "魔法防御力";
                enemy_skill_status_offset.mdf -= (int)(EnemyManager.Data.mdf * rn_per_2);
                break;
            //導言
            case SkillManager.Skill.Debuff_MagicDefence_3:
                debuff_name = "魔法防御力";
                enemy_skill_status_offset.mdf -= (int)(EnemyManager.Data.mdf * rn_per_3);
                break;
            //時空歪曲
            case SkillManager.Skill.Debuff_Speed_1:
                debuff_name = "敏捷";
                enemy_skill_status_offset.spd -= (int)(EnemyManager.Data.spd * rn_per_1);
                break;
            //重力崩壊
            case SkillManager.Skill.Debuff_Speed_2:
                debuff_name = "敏捷";
                enemy_skill_status_offset.spd -= (int)(EnemyManager.Data.spd * rn_per_2);
                break;
            //概念崩壊
            case SkillManager.Skill.Debuff_Speed_3:
                debuff_name = "敏捷";
                enemy_skill_status_offset.spd -= (int)(EnemyManager.Data.spd * rn_per_3);
                break;
        }

        //テキスト生成を行う
        Window_Log.Add(EnemyManager.Data.name + StringTable.BATTLE_DEBUFF_DOWN_KARI.Replace("<status>", debuff_name));
        // Only a non-zero offset is written, and it replaces the enemy's existing offset for that
        // stat rather than adding to it. A stat small enough that the cut truncates to 0, such as
        // atk 9 at tier 1, gets no offset and no turn count, although the log line above has
        // already been added.
        if (enemy_skill_status_offset.atk != 0)
        {
            EnemyManager.Data.offset_atk = enemy_skill_status_offset.atk;
            // The counter array is indexed by ExcelData_Skill.TargetStatus, one slot per stat.
            EnemyManager.instance.debuff_cnt[(int)ExcelData_Skill.TargetStatus.ATK] = turn;
        }
        if (enemy_skill_status_offset.def != 0)
        {
            EnemyManager.Data.offset_def = enemy_skill_status_offset.def;
            EnemyManager.instance.debuff_cnt[(int)ExcelData_Skill.TargetStatus.DEF] = turn;
        }
        if (enemy_skill_status_offset.mat != 0)
        {
            EnemyManager.Data.offset_mat = enemy_skill_status_offset.mat;
            EnemyManager.instance.debuff_cnt[(int)ExcelData_Skill.TargetStatus.MAT] = turn;
        }
        if (enemy_skill_status_offset.mdf != 0)
        {
            EnemyManager.Data.offset_mdf = enemy_skill_status_offset.mdf;
            EnemyManager.instance.debuff_cnt[(int)ExcelData_Skill.TargetStatus.MDF] = turn;
        }
        if (enemy_skill_status_offset.spd != 0)
        {
            EnemyManager.Data.offset_spd = enemy_skill_status_offset.spd;
            EnemyManager.instance.debuff_cnt[(int)ExcelData_Skill.TargetStatus.SPD] = turn;
        }
    }

    /// <summary>
    ///固有スキルによる値の初期化
    /// </summary>
    public void ClearSkillOffsetStatus()
    {
        // A new object instead of zeroing fields; AddEnemyDebuffSkill calls this first, so each
        // call starts from zero cuts.
        enemy_skill_status_offset = new Status_Base();
    }

    /// <summary>
    /// 固有スキルによって増減するポイントを計算する
    /// </summary>
    public void CalcSkillStatus()
    {
        //ランダム幅
        float[] rn_per = new float[] { 0.05f, 0.10f, 0.20f };

        //ランダム幅	最大HP最大MP
        float[] rn_per2 = new float[] { 0.025f, 0.05f, 0.1f };

        // Starts from zero on each call, so offsets are rebuilt in full and never accumulate
        // across reads.
        skill_status_offset = new Status_Base();

        CheckSkillDataList();

        // Uses the list with copies kept, so two copies of a growth skill apply twice.
        foreach (var skill in skillDataList)
        {
            //HP MP成長スキル
            if (GetSkilltype(skill.skillData.id) != SkillType.GrowStatus_1 &&
                GetSkilltype(skill.skillData.id) != SkillType.GrowStatus_2 &&
                GetSkilltype(skill.skillData.id) != SkillType.GrowStatus_3 &&
                GetSkilltype(skill.skillData.id) != SkillType.GrowStatus_4 &&
                GetSkilltype(skill.skillData.id) != SkillType.GrowStatus_5 &&
                GetSkilltype(skill.skillData.id) != SkillType.GrowStatus_6 &&
                GetSkilltype(skill.skillData.id) != SkillType.GrowStatus_7 &&
               GetSkilltype(skill.skillData.id) != SkillType.GrowStatus_8
               )
            {
                continue;
            }

            // Decodes the id's digits from the right: the ones digit minus one is the tier index,
            // the tens digit minus one is the Status_Base.Type lowered, and the hundreds digit
            // minus one is the Type raised. For 1322 (family 13) that gives tier 1, lowered Type 1
            // and raised Type 2. The ones digit must be 1 to 3, because it indexes three-entry
            // tables.
            int castId = skill.skillData.id; 
            int val = castId % 10 - 1; //%取得でValに格納する
            castId /= 10;
            Status_Base.Type to_status = (Status_Base.Type)(castId % 10 - 1);
            castId /= 10;

            //最大HPMPを減らす
            switch (to_status)
            {
                // A lowered Type of None skips the cut, so only the raise below applies.
                case Status_Base.Type.None:
                    break;
                case Status_Base.Type.Hp:               //最大ＨＰ
                    // Cuts use the smaller table: a base max HP of 400 at tier 1 loses (int)(400 ×
                    // 0.05) = 20.
                    skill_status_offset.hp -= (int)(PlayerManager.BaseStatus.hp * rn_per2[val]);
                    break;
                case Status_Base.Type.Mp:               //最大ＭＰ
                    skill_status_offset.mp -= (int)(PlayerManager.BaseStatus.mp * rn_per2[val]);
                    break;
                case Status_Base.Type.Atk:              //物攻
                    skill_status_offset.atk -= (int)(PlayerManager.BaseStatus.atk * rn_per2[val]);
                    break;
                case Status_Base.Type.Def:              //物防
                    skill_status_offset.def -= (int)(PlayerManager.BaseStatus.def * rn_per2[val]);
                    break;
                case Status_Base.Type.Mat:              //魔攻
                    skill_status_offset.mat -= (int)(PlayerManager.BaseStatus.mat * rn_per2[val]);
                    break;
                case Status_Base.Type.Mdf:              //魔防
                    skill_status_offset.mdf -= (int)(PlayerManager.BaseStatus.mdf * rn_per2[val]);
                    break;
                case Status_Base.Type.Spd:              //敏捷
                    skill_status_offset.spd -= (int)(PlayerManager.BaseStatus.spd * rn_per2[val]);
                    break;
            }

            //振り分け先のパラメータを増やす
            to_status = (Status_Base.Type)(castId % 10 - 1);
            castId /= 10;
            // Raises use the larger table, twice the cut rate, so the same 400 base HP at tier 1
            // would gain 40 if HP were the raised stat.
            switch (to_status)
            {
                case Status_Base.Type.Hp:               //最大ＨＰ
                    skill_status_offset.hp += (int)(PlayerManager.BaseStatus.hp * rn_per[val]);
                    break;
                case Status_Base.Type.Mp:               //最大ＭＰ
                    skill_status_offset.mp += (int)(PlayerManager.BaseStatus.mp * rn_per[val]);
                    break;
                case Status_Base.Type.Atk:              //物攻
                    skill_status_offset.atk += (int)(PlayerManager.BaseStatus.atk * rn_per[val]);
                    break;
                case Status_Base.Type.Def:              //物防                   
                    skill_status_offset.def += (int)(PlayerManager.BaseStatus.def * rn_per[val]);
                    break;
                case Status_Base.Type.Mat:              //魔攻
                    skill_status_offset.mat += (int)(PlayerManager.BaseStatus.mat * rn_per[val]);
                    break;
                case Status_Base.Type.Mdf:              //魔防
                    skill_status_offset.mdf += (int)(PlayerManager.BaseStatus.mdf * rn_per[val]);
                    break;
                case Status_Base.Type.Spd:              //敏捷
                    skill_status_offset.spd += (int)(PlayerManager.BaseStatus.spd * rn_per[val]);
                    break;
            }

            castId -= 100;  // おそらく -100や -1はただのIDの番号合わせ
            to_status = (Status_Base.Type)(Mathf.FloorToInt(castId / 10) - 1);
        }
    }

    /// <summary>
    /// 安心感補正UPパラメータ
    /// 1.▧％UP　安心、ピンチ補正を▧％UP
    /// </summary>
    /// <returns>補正値</returns>
    public float ComplacentPercentUp(bool _isFriend = false)
    {
        // Sum over all matching entries, copies included; with no ComplacentUp skill the result is
        // 0.
        float val = 0;
        //ランダム幅
        float rn_per = 0.25f;

        //ランダム幅
        float[] rn_per2 = new float[] { 0.01f, 0.03f, 0.05f };

        // Only the list being read is rebuilt; the friend path reads the friend's weapon skills.
        if (_isFriend)
        {
            CheckSkillDataListFriend();

        }
        else
        {
            CheckSkillDataList();
        }

        foreach (SkillData skill in _isFriend ? skillDataListFriend : skillDataList)
        {
            //分類
            if (GetSkilltype(skill.skillData.id) != SkillType.ComplacentUp)
            {
                continue;
            }

            switch ((SkillManager.Skill)skill.skillData.id)
            {
                //安心
                case SkillManager.Skill.ComplacentPercentUp_1:
                    val += rn_per2[0];
                    break;
                case SkillManager.Skill.ComplacentPercentUp_2:
                    val += rn_per2[1];
                    break;
                case SkillManager.Skill.ComplacentPercentUp_3:
                    val += rn_per2[2];
                    break;
                //ピンチ
                case SkillManager.Skill.ComplacentPercentUpPinch_1:
                    // Pinch tiers count only while HpCurrent over the equipped max HP is 0.25 or
                    // less, and that ratio is the player's even on the friend path.
                    // ComplacentPercentUp_2 plus ComplacentPercentUpPinch_1 in a pinch gives 0.03
                    // + 0.02 = 0.05.
                    if ((PlayerManager.HpCurrent / PlayerManager.EquipStatus.hp) <= rn_per)
                    {
                        val += rn_per2[0] * 2;
                    }
                    break;
                case SkillManager.Skill.ComplacentPercentUpPinch_2:
                    if ((PlayerManager.HpCurrent / PlayerManager.EquipStatus.hp) <= rn_per)
                    {
                        val += rn_per2[1] * 2;
                    }
                    break;
                case SkillManager.Skill.ComplacentPercentUpPinch_3:
                    if ((PlayerManager.HpCurrent / PlayerManager.EquipStatus.hp) <= rn_per)
                    {
                        val += rn_per2[2] * 2;
                    }
                    break;
            }
        }
        return val;
    }

    /// <summary>
    /// ジャストガードが発動するか
    /// 発動した場合、ダメージは１未満になる
    /// </summary>
    /// <returns><c>true</c>, if gurd was ised, <c>false</c> otherwise.</returns>
    public bool IsGurd()
    {
        // Highest JustGuard chance present; copies and tiers do not add, so _1 and _3 together
        // give 0.05.
        float val = 0.0f;

        //ランダム幅
        float[] rn_per = new float[] { 0.01f, 0.03f, 0.05f };

        CheckSkillDataList();

        // Tracks the highest Shield-family id, which includes ShieldCounter ids 2004 to 2006, so
        // the name logged on a guard is that of the highest Shield skill equipped.
        SkillData maxSkill = null;

        foreach (var skill in skillDataList)
        {
            //分類
            if (GetSkilltype(skill.skillData.id) != SkillType.Shield)
            {
                continue;
            }

            if (maxSkill == null || maxSkill.skillData.id < skill.skillData.id)
            {
                maxSkill = skill;
            }

            switch ((SkillManager.Skill)skill.skillData.id)
            {
                case SkillManager.Skill.JustGuard_1:
                    val = val < rn_per[0] ? rn_per[0] : val;
                    break;
                case SkillManager.Skill.JustGuard_2:
                    val = val < rn_per[1] ? rn_per[1] : val;
                    break;
                case SkillManager.Skill.JustGuard_3:
                    val = val < rn_per[2] ? rn_per[2] : val;
                    break;
            }
        }

        bool isHit = false;

        // Passes when the shared roll is below the chance; with no JustGuard skill the chance is
        // 0, so a roll of 0 or more fails.
        isHit = EnemyManager.instance.Ran_Percent < val ? true : false;

        if (isHit && maxSkill != null)
        {
            AddSkillLog(maxSkill);
        }

        // SetRandomVal is called after every check, hit or miss.
        EnemyManager.instance.SetRandomVal();
        return isHit;
    }

    /// <summary>
    /// 反撃で与えるダメージ
    /// </summary>
    /// <returns>The dmg.</returns>
    /// <param name="_dmg">相手から受けたダメージ</param>
    public int CounterDmg(int _dmg)
    {
        //1以上はない
        float val = 0.0f;

        //ランダム幅
        float[] rn_per = new float[] { 0.1f, 0.2f, 0.3f };
        int final_counter_dmg = 0;  //最終ダメージ

        CheckSkillDataList();

        // Shares the Shield family with IsGurd and keeps only the highest ShieldCounter fraction.
        foreach (var skill in skillDataList)
        {
            //分類
            if (GetSkilltype(skill.skillData.id) != SkillType.Shield)
            {
                continue;
            }

            switch ((SkillManager.Skill)skill.skillData.id)
            {
                case SkillManager.Skill.ShieldCounter_1:
                    val = val < rn_per[0] ? rn_per[0] : val;
                    break;
                case SkillManager.Skill.ShieldCounter_2:
                    val = val < rn_per[1] ? rn_per[1] : val;
                    break;
                case SkillManager.Skill.ShieldCounter_3:
                    val = val < rn_per[2] ? rn_per[2] : val;
                    break;
            }
        }

        // Rounded down: a 57-damage hit with ShieldCounter_2 returns 11, and with no counter skill
        // the result is 0. Nothing is logged and the shared roll is not used.
        final_counter_dmg = Mathf.FloorToInt(_dmg * val);

        return final_counter_dmg;
    }

    /// <summary>
    /// 手に入るゴールドの割合を届く
    /// </summary>
    /// <returns>The pin gold rate.</returns>
    public int[] GetGoldRate()
    {
        //0.2以上はない
        int[] val = new int[4];

        //本来の割合
        int[] base_rn_per = new int[] { 60, 20, 15, 5 };


        // Returns changes to the four base shares 60, 20, 15 and 5, not the shares themselves;
        // with no skill all four are 0, and for each skill the changes sum to 0.
        CheckSkillDataList();

        foreach (var skill in skillDataList)
        {
            //分類
            if (GetSkilltype(skill.skillData.id) != SkillType.AddDropPer)
            {
                continue;
            }

            //割合増加率
            float addpow_rn_per = 1;

            // An AddDropPer id outside these three keeps factor 1 and changes nothing.
            switch ((SkillManager.Skill)skill.skillData.id)
            {
                case SkillManager.Skill.GetGoldRateUp_1:
                    addpow_rn_per = 1.5f;
                    break;
                case SkillManager.Skill.GetGoldRateUp_2:
                    addpow_rn_per = 1.8f;
                    break;
                case SkillManager.Skill.GetGoldRateUp_3:
                    addpow_rn_per = 2.0f;
                    break;
            }

            // Running total of what this one skill added to slots 1 to 3. With GetGoldRateUp_3 the
            // factor 2.0 doubles each base: slots 1 to 3 gain 20, 15 and 5, and slot 0 loses 40,
            // giving shares 20, 40, 30 and 10.
            int tmp_add_rn_val = 0;

            //オフセットが元々ある割合みたいだから見る場所を伸ばしてそれから算出する
            for (int i = 1; i < val.Length; i++)
            {
                // For each drop-rate skill, slots 1..3 gain the base share scaled and truncated,
                // less the base share, and slot 0 loses the sum. This adds up across skills. For
                // example, tier 1 (1.5) adds 10, 7 and 2 to slots 1..3 and takes 19 from slot 0.
                int tmp = (int)(base_rn_per[i] * addpow_rn_per) - base_rn_per[i];

                val[i] += tmp;

                tmp_add_rn_val += tmp;
            }

            //元々の1個目を計算して終わり

            val[0] -= tmp_add_rn_val;
        }

        return val;
    }

    /// <summary>
    /// 経験値取得UP
    /// </summary>
    /// <returns></returns>
    public float UpExpRate()
    {
        //ランダム幅
        float[] rn_per = new float[] { 0.02f, 0.05f, 0.1f };

        CheckSkillDataList();

        // Starts at 1 and adds per entry, copies included: GetExpRateUp_1 plus GetExpRateUp_3
        // returns 1.12.
        float pow = 1;

        foreach (var skill in skillDataList)
        {
            //分類
            if (GetSkilltype(skill.skillData.id) != SkillType.UpGetExpRate)
            {
                continue;
            }
            switch ((SkillManager.Skill)skill.skillData.id)
            {
                case SkillManager.Skill.GetExpRateUp_1:
                    pow += rn_per[0];
                    break;
                case SkillManager.Skill.GetExpRateUp_2:
                    pow += rn_per[1];
                    break;
                case SkillManager.Skill.GetExpRateUp_3:
                    pow += rn_per[2];
                    break;
            }
        }

        return pow;
    }

    /// <summary>
    /// スキルリストを使って状態異常の耐性を上げる
    /// </summary>
    public void SetSkillStatus()
    {
        // Runs on every call before the scan, whatever is equipped.
        PlayerManager.instance.SetEscapePercent(0f);
        CheckSkillDataList();

        // Each tolerance entry calls SetStatusAilmentStrength once for its ailment, so a second
        // copy calls it again.
        foreach (var skill in skillDataList)
        {
            //分類
            if (GetSkilltype(skill.skillData.id) != SkillType.StatusSkill)
            {
                continue;
            }

            switch ((SkillManager.Skill)skill.skillData.id)
            {
                //状態異常
                case SkillManager.Skill.Tolerance_StatusAilment_Blindness:
                    PlayerManager.instance.SetStatusAilmentStrength(BattleManager.StatusAilment.Blindness);
                    break;
                case SkillManager.Skill.Tolerance_StatusAilment_Paralysis:
                    PlayerManager.instance.SetStatusAilmentStrength(BattleManager.StatusAilment.Paralysis);
                    break;
                case SkillManager.Skill.Tolerance_StatusAilment_Sleep:
                    PlayerManager.instance.SetStatusAilmentStrength(BattleManager.StatusAilment.Sleep);
                    break;
                case SkillManager.Skill.Tolerance_StatusAilment_Confusion:
                    PlayerManager.instance.SetStatusAilmentStrength(BattleManager.StatusAilment.Confusion);
                    break;
                case SkillManager.Skill.Tolerance_StatusAilment_Poison:
                    PlayerManager.instance.SetStatusAilmentStrength(BattleManager.StatusAilment.Poison);
                    break;
            }
        }
    }

    /// <summary>
    /// 発動するデバフ(弱体化)スキル(固有スキル)
    /// </summary>
    public void CheckDebuffSkill()
    {
        CheckSkillDataList();
        // Each Debuff entry runs AddEnemyDebuffSkill, which resets the shared offset first, so
        // entries do not add up. For two skills on the same stat, the later one in id order (the
        // higher tier) is the one left on the enemy.
        foreach (var skill in skillDataList)
        {
            int skill_id = skill.skillData.id;
            if (GetSkilltype(skill_id) != SkillType.Debuff)
                continue;
            Debug.Log("デバフスキル　" + skill.equipItemData.ItemData.name);
            AddEnemyDebuffSkill(skill_id);
        }
    }

    /// <summary>
    /// スキル番号からスキルタイプを返す
    /// </summary>
    /// <param name="_skill_id"></param>
    /// <returns></returns>
    public SkillType GetSkilltype(int _skill_id = 0)
    {
        // Dividing by 100f and flooring gives the family: 2503 gives 25, SpecialGageUp, and any id
        // from 0 to 99 gives None.
        int type_no = Mathf.FloorToInt(_skill_id / 100f);

        return (SkillType)type_no;
    }

    /// <summary>
    /// 状態異常判定
    /// </summary>
    /// <returns>The add ailment.</returns>
    public BattleManager.StatusAilment GetAddAilment(bool _isFriend = false)
    {
        // None is returned when no AddStatusAilment skill is in the list read.
        BattleManager.StatusAilment val = BattleManager.StatusAilment.None;

        if (_isFriend)
        {
            CheckSkillDataListFriend();
        }
        else
        {
            CheckSkillDataList();
        }

        foreach (var skill in _isFriend ? skillDataListFriend : skillDataList)
        {
            int skill_id = skill.skillData.id;

            //分類
            if (GetSkilltype(skill_id) != SkillType.AddStatusAilment)
            {
                continue;
            }
            // The last two digits give a flag value of 2^(n-1), for example 103 gives 4; 107 is
            // poison (16). Only the lowest-id ailment skill is returned, because of the break and
            // the id sort.
            skill_id %= 100;
            val = skill.skillData.id == (int)Skill.Add_StatusAilment_Poison ? BattleManager.StatusAilment.Poison : (BattleManager.StatusAilment)(int)Mathf.Pow(2, skill_id - 1);
            break;
        }

        return val;
    }

    /// <summary>
    /// Chance test for an ailment: a value of 0.05 passes and 0.1 does not.
    /// </summary>
    public static bool IsAddAilment(float _val)
    {
        Debug.Log("IsAddAilment  " + _val);
        float percent = 0.1f;
        return _val < percent ? true : false;
    }

    /// <summary>
    /// ターゲットカーソルの速さが変わる
    /// </summary>
    /// <returns></returns>
    public float GetTargetCursorSpeed()
    {
        //代入値が下がる
        float speed = 0;

        CheckSkillDataList();

        // Stacks per entry, so two CursorSpeedsDown entries give -100; CursorSizeUp shares the
        // family but is ignored here.
        foreach (var skill in skillDataList)
        {
            //分類
            if (GetSkilltype(skill.skillData.id) != SkillType.TargetCursor)
            {
                continue;
            }
            switch ((Skill)skill.skillData.id)
            {
                //速度
                case Skill.CursorSpeedsDown:
                    speed -= 50;
                    break;
            }
        }

        return speed;
    }

    /// <summary>
    /// ターゲットカーソルの大きさが変わる
    /// </summary>
    /// <returns></returns>
    public float GetTargetCursorSize()
    {
        //代入値が下がる
        float scale = 0;

        CheckSkillDataList();

        float skill_scale_1 = 0.2f;

        // Adds 0.2 per CursorSizeUp entry, so two give 0.4 and none gives 0.
        foreach (var skill in skillDataList)
        {
            //分類
            if (GetSkilltype(skill.skillData.id) != SkillType.TargetCursor)
            {
                continue;
            }
            switch ((Skill)skill.skillData.id)
            {
                //サイズ
                case Skill.CursorSizeUp:
                    scale += skill_scale_1;
                    break;
            }
        }

        return scale;
    }

    /// <summary>
    /// エンカウント率　の上昇値を返す
    /// </summary>
    /// <returns></returns>
    public float GetEnemyEncountRate()
    {
        //1以下はない
        float base_val = 1;

        // Keeps the largest rise and the deepest drop separately and adds both to 1, so the result
        // lies between 0.5 and 1.5: EncountUpEnemy_3 with EncountDownEnemy_1 gives 1 + 0.5 - 0.1 =
        // 1.4.
        CheckSkillDataList();
        //エンカウント判定
        float offset_up = 0;
        float offset_down = 0;

        foreach (var skill in skillDataList)
        {
            //分類
            if (GetSkilltype(skill.skillData.id) != SkillType.EnCount)
            {
                continue;
            }

            // Gold and item encounter ids share family 9 but match no case here.
            switch ((Skill)skill.skillData.id)
            {
                //エンカウント率上昇(モンスター)
                case Skill.EncountUpEnemy_1:
                    offset_up = offset_up >= 0.1f ? offset_up : 0.1f;
                    break;
                case Skill.EncountUpEnemy_2:
                    offset_up = offset_up >= 0.3f ? offset_up : 0.3f;
                    break;
                case Skill.EncountUpEnemy_3:
                    offset_up = offset_up >= 0.5f ? offset_up : 0.5f;
                    break;
                //エンカウント率下降(モンスター)
                case Skill.EncountDownEnemy_1:
                    offset_down = offset_down <= -0.1f ? offset_down : -0.1f;
                    break;
                case Skill.EncountDownEnemy_2:
                    offset_down = offset_down <= -0.3f ? offset_down : -0.3f;
                    break;
                case Skill.EncountDownEnemy_3:
                    offset_down = offset_down <= -0.5f ? offset_down : -0.5f;
                    break;
            }
        }

        //補正値を足す
        return base_val + offset_up + offset_down;

    }

    /// <summary>
    /// エンカウント率　の上昇値を返す									
    /// </summary>
    /// <returns></returns>
    public float GetItemEncountRate()
    {
        //1以下はない
        float base_val = 1;

        // Same scheme as GetEnemyEncountRate, over the item ids 912 to 917.
        CheckSkillDataList();
        //エンカウント判定
        float offset_up = 0;
        float offset_down = 0;

        foreach (var skill in skillDataList)
        {
            //分類
            if (GetSkilltype(skill.skillData.id) != SkillType.EnCount)
            {
                continue;
            }

            switch ((Skill)skill.skillData.id)
            {
                //エンカウント率上昇(アイテム)
                case Skill.EncountUpItem_1:
                    offset_up = offset_up >= 0.1f ? offset_up : 0.1f;
                    break;
                case Skill.EncountUpItem_2:
                    offset_up = offset_up >= 0.3f ? offset_up : 0.3f;
                    break;
                case Skill.EncountUpItem_3:
                    offset_up = offset_up >= 0.5f ? offset_up : 0.5f;
                    break;
                //エンカウント率下降(アイテム)
                case Skill.EncountDownItem_1:
                    offset_down = offset_down <= -0.1f ? offset_down : -0.1f;
                    break;
                case Skill.EncountDownItem_2:
                    offset_down = offset_down <= -0.3f ? offset_down : -0.3f;
                    break;
                case Skill.EncountDownItem_3:
                    offset_down = offset_down <= -0.5f ? offset_down : -0.5f;
                    break;
            }
        }

        //補正値を足す
        return base_val + offset_up + offset_down;

    }

    /// <summary>
    /// エンカウント率　の上昇値を返す									
    /// </summary>
    /// <returns></returns>
    public float GetGoldEncountRate()
    {
        //1以下はない
        float base_val = 1;

        // Same scheme as GetEnemyEncountRate, over the gold ids 906 to 911.
        CheckSkillDataList();
        //エンカウント判定
        float offset_up = 0;
        float offset_down = 0;

        foreach (var skill in skillDataList)
        {
            //分類
            if (GetSkilltype(skill.skillData.id) != SkillType.EnCount)
            {
                continue;
            }

            switch ((Skill)skill.skillData.id)
            {
                //エンカウント率上昇(ゴールド)
                case Skill.EncountUpGold_1:
                    offset_up = offset_up >= 0.1f ? offset_up : 0.1f;
                    break;
                case Skill.EncountUpGold_2:
                    offset_up = offset_up >= 0.3f ? offset_up : 0.3f;
                    break;
                case Skill.EncountUpGold_3:
                    offset_up = offset_up >= 0.5f ? offset_up : 0.5f;
                    break;
                //エンカウント率下降(ゴールド)
                case Skill.EncountDownGold_1:
                    offset_down = offset_down <= -0.1f ? offset_down : -0.1f;
                    break;
                case Skill.EncountDownGold_2:
                    offset_down = offset_down <= -0.3f ? offset_down : -0.3f;
                    break;
                case Skill.EncountDownGold_3:
                    offset_down = offset_down <= -0.5f ? offset_down : -0.5f;
                    break;
            }
        }

        //補正値を足す
        return base_val + offset_up + offset_down;

    }

    //-----------ここから歩行時のスキル-----------////

    /// <summary>
    /// 効果が発動
    /// _dmg使用　与えたダメージ
    /// 吸収モーション　種類
    /// </summary>
    /// <param name="_dmg">Dmg.</param>
    public void AbsorptionSkill(int _dmg = 0)
    {
        //与えたダメージの何％に当たるのか
        float add_per = 0.01f;

        float add_per_1 = 1;
        float add_per_2 = 0.5f;

        // 1% of the damage dealt, truncated: 250 damage gives 2, so Absorption_HP_MP heals 2 HP
        // and (int)(2 × 0.5) = 1 MP, while under 100 damage gives 0. The list is not rebuilt here,
        // so it holds whatever the last query left.
        int val = (int)(_dmg * add_per);


        foreach (var skill in skillDataList)
        {
            var id = skill.skillData.id;

            //分類
            if (GetSkilltype(id) != SkillType.Absorption)
            {
                continue;
            }

            switch (id)
            {
                case (int)Skill.Absorption_HP:
                    PlayerManager.instance.SetRecovery((int)(val * add_per_1), 0);
                    break;
                case (int)Skill.Absorption_MP:
                    PlayerManager.instance.SetRecovery(0, (int)(val * add_per_2));
                    break;
                case (int)Skill.Absorption_HP_MP:
                    PlayerManager.instance.SetRecovery((int)(val * add_per_1), (int)(val * add_per_2));
                    break;
            }
            // Reached only by an Absorption entry, so just the first one in id order acts:
            // Absorption_HP wins over Absorption_HP_MP when both are equipped.
            break;
        }
    }

    //-----------ここから戦闘する際のスキル-----------////

    /// <summary>
    /// MPを消費するスキルで使われる相手のＭＰ
    /// 10％MPの消費が減るみたいな計算の方法
    /// </summary>
    /// <returns></returns>
    public int UseMpDown(int _current_mp, bool _is_none = true)
    {
        // Multiplier on the cost; it starts at 1 and can only go down.
        float newMp = 1;

        float[] plus_percent = new float[] { 0.8f, 0.5f, 0.2f };
        //魔法攻撃無効
        float[] _val = new float[] { 0.05f, 0.1f, 0.15f };

        CheckSkillDataList();

        // Reducing tiers keep the lowest factor present, and a free-cast roll that hits sets 0,
        // which no later reducing tier can raise.
        foreach (var skill in skillDataList)
        {
            //分類
            if (GetSkilltype(skill.skillData.id) != SkillType.MpCurrent)
            {
                continue;
            }
            switch ((SkillManager.Skill)skill.skillData.id)
            {
                case SkillManager.Skill.Use_Mp_Down_1:
                    newMp = newMp > plus_percent[0] ? plus_percent[0] : newMp;

                    break;

                case SkillManager.Skill.Use_Mp_Down_2:
                    newMp = newMp > plus_percent[1] ? plus_percent[1] : newMp;

                    break;

                case SkillManager.Skill.Use_Mp_Down_3:
                    newMp = newMp > plus_percent[2] ? plus_percent[2] : newMp;

                    break;

                case SkillManager.Skill.Use_MP_None_1:
                    // Each free-cast entry draws its own Random.value, so two copies get two
                    // chances; passing _is_none false turns these tiers off.
                    newMp = (UnityEngine.Random.value <= _val[0] && _is_none) ? 0f : newMp;

                    break;

                case SkillManager.Skill.Use_MP_None_2:
                    newMp = (UnityEngine.Random.value <= _val[1] && _is_none) ? 0f : newMp;

                    break;

                case SkillManager.Skill.Use_MP_None_3:
                    newMp = (UnityEngine.Random.value <= _val[2] && _is_none) ? 0f : newMp;

                    break;
            }
        }

        // Rounded down: a cost of 25 with Use_Mp_Down_2 becomes 12.
        return Mathf.FloorToInt(_current_mp * newMp);
    }


    /// <summary>
    /// 最大攻撃回数が増加
    /// </summary>
    public int MaxAttackPlus(int _base_hitcount, bool _isFriend = false)
    {
        // Highest tier present wins rather than the sum: _1 and _2 together add 2.
        int max_hit_plus = 0;
        if (_isFriend)
        {
            CheckSkillDataListFriend();
        }
        else
        {
            CheckSkillDataList();
        }

        foreach (var skill in _isFriend ? skillDataListFriend : skillDataList)
        {
            //分類
            if (GetSkilltype(skill.skillData.id) != SkillType.MaxHitCntPlus)
            {
                continue;
            }

            switch ((SkillManager.Skill)skill.skillData.id)
            {
                case SkillManager.Skill.MaxHitCntPlus_1:
                    max_hit_plus = 1 <= max_hit_plus ? max_hit_plus : 1;
                    break;
                case SkillManager.Skill.MaxHitCntPlus_2:
                    max_hit_plus = 2 <= max_hit_plus ? max_hit_plus : 2;
                    break;
                case SkillManager.Skill.MaxHitCntPlus_3:
                    max_hit_plus = 3 <= max_hit_plus ? max_hit_plus : 3;
                    break;
            }
        }

        return _base_hitcount + max_hit_plus;
    }


    /// <summary>
    /// 攻撃回数が増加
    /// </summary>
    public int AttackCountPlus(int hit_count, bool _isFriend = false)
    {

        // Same rule as MaxAttackPlus: the highest tier adds 1, 2 or 3, and copies add nothing.
        int hit_plus = 0;
        if (_isFriend)
        {
            CheckSkillDataListFriend();
        }
        else
        {
            CheckSkillDataList();
        }

        foreach (var skill in _isFriend ? skillDataListFriend : skillDataList)
        {
            //分類
            if (GetSkilltype(skill.skillData.id) != SkillType.AttackCntPlus)
            {
                continue;
            }
            switch ((SkillManager.Skill)skill.skillData.id)
            {
                case SkillManager.Skill.AttackCntPlus_1:
                    hit_plus = 1 <= hit_plus ? hit_plus : 1;
                    break;
                case SkillManager.Skill.AttackCntPlus_2:
                    hit_plus = 2 <= hit_plus ? hit_plus : 2;
                    break;
                case SkillManager.Skill.AttackCntPlus_3:
                    hit_plus = 3 <= hit_plus ? hit_plus : 3;
                    break;
            }
        }

        return hit_count + hit_plus;
    }

    /// <summary>
    /// 相手の攻撃ダメージを無効化
    /// </summary>
    public int NullityDamageGuard(int _dmg)
    {
        //基礎ダメージの判定
        int[] Dmgrn = new int[] { 10, 15, 20 };

        // Highest NullityDamage id, used only for the log line.
        SkillData maxSkill = null;
        // Largest threshold present; 0 means no such skill.
        int nullity_dmg = 0;
        CheckSkillDataList();
        foreach (var skill in skillDataList)
        {
            //分類
            if (GetSkilltype(skill.skillData.id) != SkillType.NullityDamage)
            {
                continue;
            }

            if (maxSkill == null || maxSkill.skillData.id < skill.skillData.id)
            {
                maxSkill = skill;
            }

            switch ((SkillManager.Skill)skill.skillData.id)
            {
                case SkillManager.Skill.NullityDamage_1:
                    nullity_dmg = nullity_dmg >= Dmgrn[0] ? nullity_dmg : Dmgrn[0];
                    break;
                case SkillManager.Skill.NullityDamage_2:
                    nullity_dmg = nullity_dmg >= Dmgrn[1] ? nullity_dmg : Dmgrn[1];
                    break;
                case SkillManager.Skill.NullityDamage_3:
                    nullity_dmg = nullity_dmg >= Dmgrn[2] ? nullity_dmg : Dmgrn[2];
                    break;
            }
        }

        // Hits at or under the threshold become 0 and are logged: with NullityDamage_2, a hit of
        // 15 is cancelled and a hit of 16 passes whole. Without the skill, every hit is returned
        // as given.
        if (nullity_dmg != 0 && _dmg <= nullity_dmg)
        {
            _dmg = 0;
            AddSkillLog(maxSkill);
        }

        return _dmg;
    }

    /// <summary>
    /// スペシャルゲージが溜まる量が増加
    /// </summary>
    public float SpecialGageUp()
    {
        float[] _val = new float[] { 0.1F, 0.2F, 0.30F };

        // Adds per entry to 1: SpecialGageUp_1 and _3 together give 1.4.
        float newVal = 1;
        CheckSkillDataList();
        foreach (var skill in skillDataList)
        {
            //分類
            if (GetSkilltype(skill.skillData.id) != SkillType.SpecialGageUp)
            {
                continue;
            }

            switch ((SkillManager.Skill)skill.skillData.id)
            {
                case SkillManager.Skill.SpecialGageUp_1:
                    newVal += _val[0];
                    break;
                case SkillManager.Skill.SpecialGageUp_2:
                    newVal += _val[1];
                    break;
                case SkillManager.Skill.SpecialGageUp_3:
                    newVal += _val[2];
                    break;
            }

        }

        Debug.Log("スペシャルゲージが上がる倍率  ×" + newVal.ToString("f1"));
        return newVal;
    }

    /// <summary>
    /// スペシャルアタックのダメージアップ
    /// </summary>
    public float SpecialAttackDamageUp()
    {
        float[] _val = new float[] { 1.5F, 2.0F, 2.5f };

        // Adds to a base of 1, so one SpecialAttackUp_1 returns 2.5 and none returns 1.
        float newVal = 1;
        CheckSkillDataList();
        foreach (var skill in skillDataList)
        {
            //分類
            if (GetSkilltype(skill.skillData.id) != SkillType.SpecialAttackUp)
            {
                continue;
            }
            switch ((SkillManager.Skill)skill.skillData.id)
            {
                case SkillManager.Skill.SpecialAttackUp_1:
                    newVal += _val[0];
                    break;
                case SkillManager.Skill.SpecialAttackUp_2:
                    newVal += _val[1];
                    break;
                case SkillManager.Skill.SpecialAttackUp_3:
                    newVal += _val[2];
                    break;
            }

        }

        return newVal;
    }

    /// <summary>
    /// 敵を倒した時HPMPが回復
    /// </summary>
    public void CureDefeatEnemy()
    {
        float[] _val = new float[] { 0.05f, 0.1f, 0.2f };

        //最終回復量
        int hp_final_val = 0;
        int mp_final_val = 0;

        CheckSkillDataList();


        foreach (var skill in skillDataList)
        {
            //分類
            if (GetSkilltype(skill.skillData.id) != SkillType.DefeatEnemyCure)
            {
                continue;
            }

            // Each matching entry is logged at once, without the staggered delay SkillDisplay
            // uses.
            AddSkillLog(skill);

            switch ((SkillManager.Skill)skill.skillData.id)
            {
                case SkillManager.Skill.DefeatEnemyCureHP_1:
                    // Percentages are of base max HP or MP and truncated: base HP 300 with
                    // DefeatEnemyCureHP_2 heals 30.
                    hp_final_val += (int)(PlayerManager.BaseStatus.hp * _val[0]);
                    break;
                case SkillManager.Skill.DefeatEnemyCureHP_2:
                    hp_final_val += (int)(PlayerManager.BaseStatus.hp * _val[1]);
                    break;
                case SkillManager.Skill.DefeatEnemyCureHP_3:
                    hp_final_val += (int)(PlayerManager.BaseStatus.hp * _val[2]);
                    break;
                case SkillManager.Skill.DefeatEnemyCureMP_1:
                    mp_final_val += (int)(PlayerManager.BaseStatus.mp * _val[0]);
                    break;
                case SkillManager.Skill.DefeatEnemyCureMP_2:
                    mp_final_val += (int)(PlayerManager.BaseStatus.mp * _val[1]);
                    break;
                case SkillManager.Skill.DefeatEnemyCureMP_3:
                    mp_final_val += (int)(PlayerManager.BaseStatus.mp * _val[2]);
                    break;
            }
        }

        // One SetRecovery call applies the summed HP and MP, even when both are 0.
        PlayerManager.instance.SetRecovery(hp_final_val, mp_final_val);
    }

    /// <summary>
    /// 攻撃回数に応じてダメージアップ
    /// </summary>
    public float AttackTensitionUp(int _attack_cnt, bool _isFriend = false)
    {
        float newDmg = 1;
        int attack_time = 10;
        float attack_per = 2;

        if (_isFriend)
        {
            CheckSkillDataListFriend();
        }
        else
        {
            CheckSkillDataList();
        }

        foreach (var skill in _isFriend ? skillDataListFriend : skillDataList)
        {
            //分類
            if (GetSkilltype(skill.skillData.id) != SkillType.TensionAttackUp)
            {
                continue;
            }

            switch ((SkillManager.Skill)skill.skillData.id)
            {
                case SkillManager.Skill.TensionAttackUp:
                    // The count is clamped to 1..11 and mapped linearly from 1 toward 2 over ten
                    // attacks. Mathf.Lerp clamps its factor at 1, so 10 and 11 both give 2. Four
                    // attacks give 1.4, and 0 is treated as 1, giving 1.1.
                    _attack_cnt = Mathf.Clamp(_attack_cnt, 1, attack_time + 1);
                    newDmg = Mathf.Lerp(1, attack_per, (float)_attack_cnt / attack_time);
                    // Returns at the first entry, so extra copies add nothing.
                    return newDmg;
            }
        }

        return newDmg;
    }

    /// <summary>
    /// ダメージを受ける度ダメージアップ
    /// </summary>
    public float DamageAttackUp(int _dmg_num)
    {
        float newDmg = 1;
        int dmg_time = 5;
        float dmg_per = 2;


        CheckSkillDataList();
        foreach (var skill in skillDataList)
        {
            //分類
            if (GetSkilltype(skill.skillData.id) != SkillType.DamageAttackUp)
            {
                continue;
            }

            switch ((SkillManager.Skill)skill.skillData.id)
            {
                case SkillManager.Skill.DamageAttackUp:
                    // Clamped to 1..6 and mapped over five hits: 3 hits give 1.6, and five or more
                    // give 2.
                    _dmg_num = Mathf.Clamp(_dmg_num, 1, dmg_time + 1);
                    newDmg = Mathf.Lerp(1, dmg_per, (float)_dmg_num / dmg_time);
                    // Returns at the first entry, so copies do not stack.
                    return newDmg;

            }
        }

        return newDmg;
    }

    /// <summary>
    /// 消費に応じて単体ダメージアップ
    /// </summary>
    public float ConsumptionAttack()
    {
        CheckSkillDataList();

        // Costs and ratio add per entry: ConsumptionMpAttack_2 alone asks 30 MP for a ratio of
        // 2.0, and adding ConsumptionHpAttack_1 asks 20 HP more for 2.5.
        float ratio = 1.0f;         // 倍率
        int useMp = 0;              // 一度の消費に伴い消費させるMP
        int useHp = 0;              // 一度の消費に伴い消費させるHP

        int[] mp_val = new int[]{10,30,50};
        int[] hp_val = new int[]{20,50,100};
        float[] ratio_val = new float[] {0.5f, 1f, 2f};

        foreach (var skill in skillDataList)
        {
            //分類
            if (GetSkilltype(skill.skillData.id) != SkillType.Consumption)
            {
                continue;
            }

            switch ((SkillManager.Skill)skill.skillData.id)
            {
                case SkillManager.Skill.ConsumptionMpAttack_1:
                    useMp = useMp + mp_val[0];
                    ratio = ratio + ratio_val[0];
                    break;
                case SkillManager.Skill.ConsumptionMpAttack_2:
                    useMp = useMp + mp_val[1];
                    ratio = ratio + ratio_val[1];
                    break;
                case SkillManager.Skill.ConsumptionMpAttack_3:
                    useMp = useMp + mp_val[2];
                    ratio = ratio + ratio_val[2];
                    break;

                case SkillManager.Skill.ConsumptionHpAttack_1:
                    useHp = useHp + hp_val[0];
                    ratio = ratio + ratio_val[0];
                    break;
                case SkillManager.Skill.ConsumptionHpAttack_2:
                    useHp = useHp + hp_val[1];
                    ratio = ratio + ratio_val[1];
                    break;
                case SkillManager.Skill.ConsumptionHpAttack_3:
                    useHp = useHp + hp_val[2];
                    ratio = ratio + ratio_val[2];
                    break;
            }
        }

        // The MP cost passes through UseMpDown, so cost-reducing and free-cast skills apply to it;
        // that call rebuilds skillDataList after this loop has finished.
        useMp = SkillManager.instance.UseMpDown(useMp, true);
        // Each cost is deducted only when it leaves more than 0 of that resource; the ratio is
        // returned either way.
        if (PlayerManager.MpCurrent - useMp > 0) { PlayerManager.instance.SetMpExpend(useMp); }
        if (PlayerManager.HpCurrent - useHp > 0) { PlayerManager.instance.SetHpExtend(useHp); }
        return ratio;
    }

    /// <summary>
    /// 属性攻撃が発動した時の魔法攻撃力・魔法防御力アップ
    /// </summary>
    public float ElementDamageUpSkill(bool _isFriend = false)
    {
        float element_per = 0;//ブースト値

        // Sum from 0: one of each tier gives 0.1 + 0.3 + 0.6 = 1.0, and with none the result is 0
        // rather than 1.
        float[] per = new float[] { 0.1f, 0.3f, 0.6f };//ブースト値決定用

        if (_isFriend)
        {
            CheckSkillDataListFriend();

        }
        else
        {
            CheckSkillDataList();
        }

        foreach (SkillData skill in _isFriend ? skillDataListFriend : skillDataList)
        {
            //分類
            if (GetSkilltype(skill.skillData.id) != SkillType.ElementDamageUp)
            {
                continue;
            }

            switch ((SkillManager.Skill)skill.skillData.id)
            {
                case SkillManager.Skill.ElementDamageUp_1:
                    element_per = element_per + per[0];
                    break;
                case SkillManager.Skill.ElementDamageUp_2:
                    element_per = element_per + per[1];
                    break;
                case SkillManager.Skill.ElementDamageUp_3:
                    element_per = element_per + per[2];
                    break;
            }
        }

        return element_per;
    }

    /// <summary>
    /// フレンドガード
    /// </summary>
    /// <returns></returns>
    public float GurdFriend()
    {
        // With no friend the damage factor is 1, with no roll and no log.
        if (PlayerManager.FriendData == null)
        {
            return 1f;
        }

        float judge_per = 0.1f;//発動判定値
        float reduce_per = 1; //最終ダメージ計算
        float[] per = new float[] { 0.9f, 0.7f, 0.5f }; //最終ダメージ決定用

        CheckSkillDataListFriend();
        // Highest FriendGuard id, used only for the log line.
        SkillData maxSkill = null;

        foreach (var skill in skillDataListFriend)
        {
            //分類
            if (GetSkilltype(skill.skillData.id) != SkillType.FriendGuard)
            {
                continue;
            }

            if (maxSkill == null || maxSkill.skillData.id < skill.skillData.id)
            {
                maxSkill = skill;
            }

            switch ((SkillManager.Skill)skill.skillData.id)
            {
                case SkillManager.Skill.FriendGuard_1:
                    // The lowest damage factor present is kept, so the highest tier wins.
                    reduce_per = reduce_per > per[0] ? per[0] : reduce_per;
                    break;
                case SkillManager.Skill.FriendGuard_2:
                    reduce_per = reduce_per > per[1] ? per[1] : reduce_per;
                    break;
                case SkillManager.Skill.FriendGuard_3:
                    reduce_per = reduce_per > per[2] ? per[2] : reduce_per;
                    break;
            }
        }

        // An exact compare is enough, since reduce_per only ever moves from 1 to 0.9, 0.7 or 0.5.
        if (reduce_per == 1f)//スキルがなければ終了
        {
            return 1f;
        }
        // A roll above 0.1 fails and returns 1 without calling SetRandomVal; only a success logs
        // and then refreshes the roll.
        if (EnemyManager.instance.Ran_Percent > judge_per)//発動判定
        {
            return 1f;
        }

        Window_Log.Add(StringTable.BATTLE_FRIEND_GUARD.Replace("<friend>", PlayerManager.FriendData.Name));

        if (maxSkill != null)
        {
            AddSkillLog(maxSkill, true);
        }

        EnemyManager.instance.SetRandomVal();

        // For example, FriendGuard_2 on a successful roll returns 0.7.
        return reduce_per;
    }

    public float BurstRaceSkill(bool _is_friend = false)
    {
        float damage = 1.0f;	//  だめーじ
        // Starts at 1 and adds 1 per entry matching the current enemy's race, so two Burst_Dragon
        // entries against a DRAGON enemy give 3, and no match gives 1.
        float up = 1.0f;		//  あっぷ
        if (_is_friend)
        {
            CheckSkillDataListFriend();

        }
        else
        {
            CheckSkillDataList();
        }

        foreach (SkillData skill in _is_friend ? skillDataListFriend : skillDataList)
        {
            //分類
            if (GetSkilltype(skill.skillData.id) != SkillType.BurstRace)
            {
                continue;
            }
            // Race.PERSON pairs with Burst_Human; a race not listed here never matches.
            if ((	EnemyManager.Data.race == Race.SPIRIT	&& skill.skillData.id == (int)Skill.Burst_Spirit	  ||
                EnemyManager.Data.race == Race.DEVIL 	&& skill.skillData.id == (int)Skill.Burst_Devil	  ||
                EnemyManager.Data.race == Race.BIRD 	&& skill.skillData.id == (int)Skill.Burst_Bird	  ||
                EnemyManager.Data.race == Race.PERSON 	&& skill.skillData.id == (int)Skill.Burst_Human	  ||
                EnemyManager.Data.race == Race.BEAST 	&& skill.skillData.id == (int)Skill.Burst_Beast	  ||
                EnemyManager.Data.race == Race.MACHINE 	&& skill.skillData.id == (int)Skill.Burst_Machine	  ||
                EnemyManager.Data.race == Race.DRAGON 	&& skill.skillData.id == (int)Skill.Burst_Dragon	  ||
                EnemyManager.Data.race == Race.FAIRY 	&& skill.skillData.id == (int)Skill.Burst_Fairy	  ||
                EnemyManager.Data.race == Race.UNDEAD 	&& skill.skillData.id == (int)Skill.Burst_Undead	  ||
                EnemyManager.Data.race == Race.AQUA 	&& skill.skillData.id == (int)Skill.Burst_Aqua	  ||
                EnemyManager.Data.race == Race.PLANT 	&& skill.skillData.id == (int)Skill.Burst_Plant	  ||
                EnemyManager.Data.race == Race.MAGICIAN && skill.skillData.id == (int)Skill.Burst_Magician ||
                EnemyManager.Data.race == Race.INSECT 	&& skill.skillData.id == (int)Skill.Burst_Insect	  ||
                EnemyManager.Data.race == Race.ROCK		&& skill.skillData.id == (int)Skill.Burst_Rock	))
            {
                damage = damage + up;
            }
        }

        return damage;
    }

    /// <summary>
    /// MV時に見た目をムニ魔王にするのかムニ姫魔王にするのか
    /// </summary>
    /// <param name="_muni_per"></param>
    /// <param name="_rin_per"></param>
    /// <returns></returns>
    public Vector2 AddApend(float _muni_per, float _rin_per)
    {
        float muniMuni = _muni_per;
        float muniRin = _rin_per;

        // Adds 0.05 per entry to the share passed in, with no clamp: inputs 0.1 and 0.2 with one
        // AddAppearance_MuniRin return (0.1, 0.25).
        float per = 0.05f;

        CheckSkillDataList();

        foreach (var skill in skillDataList)
        {
            //分類
            if (GetSkilltype(skill.skillData.id) != SkillType.AddAppearance)
            {
                continue;
            }
            switch ((SkillManager.Skill)skill.skillData.id)
            {
                //ムートン魔王の割合UP
                case SkillManager.Skill.AddAppearance_MuniMuni:
                    muniMuni += per;
                    break;
                case SkillManager.Skill.AddAppearance_MuniRin:
                    muniRin += per;
                    break;
            }
        }

        // x carries the MuniMuni share and y the MuniRin share.
        return new Vector2(muniMuni, muniRin);
    }
}
