/// <summary>
/// Holds one battle enemy's stats, built in two steps: Set copies an enemy table row and gathers
/// its drops, then CalcStatus turns those values into level-scaled stats. CalcStatus uses atk, def,
/// mat, mdf, spd, hp_per and exp_mag as raw inputs and overwrites most of them, so it expects one
/// call after each Set. Set does not touch isBoss, so it must be assigned before CalcStatus.
/// </summary>
public class BattleEnemyData
{
    public const float EXP_MAG = 1.06f;
    public const float JWEL_MAG = 28f;

    public int id;
    public string name;
    public string texture;
    public ExcelData_Enemy.Element element;

    /// <summary>
    /// Percentage applied to the computed HP in CalcStatus; 100 leaves it unchanged.
    /// </summary>
    public int hp_per;
    //　ステータス
    public int hp;
    public int atk;
    public int def;
    public int mat;
    public int mdf;
    public int spd;
    public int dex;
    public int critical;
    public int exp;
    public int jewel;
    /// <summary>
    /// Set stores a percentage here, and CalcStatus divides it by 100 in place.
    /// </summary>
    public float exp_mag;
    public float size;
    public float offset_pos;
    public float shadow_size;
    public UnityEngine.Vector2 offset_shadow;
    public bool isBoss;	//　ボス判定

	// 補正値
	public int offset_atk;
    public int offset_def;
    public int offset_mat;
    public int offset_mdf;
    public int offset_spd;

    public System.Collections.Generic.List<ExcelData_Enemy.DropData> list_drop;
    public System.Collections.Generic.List<int> list_dropfield_id;

    public ExcelData_Enemy.Race race;
    public ExcelData_Enemy.Special sp_1;
    public ExcelData_Enemy.Special sp_2;
    public ExcelData_Enemy.Special sp_3;
    public ExcelData_Enemy.ActionType act_type;
    public ExcelData_Enemy.UnitType unit_type;

	public BattleEnemyData()
    {
        list_drop = new System.Collections.Generic.List<ExcelData_Enemy.DropData>();
    }

    /// <summary>
    /// 設定
    /// </summary>
    public void Set(ExcelData_Enemy.EnemyData _data)
    {
        id = _data.id;
        name = _data.name;
        texture = _data.texture;

        hp_per = _data.hp;
        atk = _data.atk;
        def = _data.def;
        mat = _data.mat;
        mdf = _data.mdf;
        spd = _data.spd;
        dex = _data.dex;
        critical = _data.critical;
        exp_mag = _data.exp;
        jewel = _data.jewel;
        element = _data.element;
        size = _data.size;
        offset_shadow = new UnityEngine.Vector2( _data.offset_shadow_x , _data.offset_shadow_y );
        shadow_size = _data.shadow_size;
        offset_pos = _data.offset_img;

        // Cleared first so that calling Set again does not keep the previous enemy's drops.
        list_drop.Clear();

        // This holds a reference to the row's own list, so both share one list object.
        list_dropfield_id = _data.list_dropfield_id;

        foreach (ExcelData_Enemy.DropData elem in _data.list_drop)
        {
            list_drop.Add(elem);
        }

        foreach (int elem in list_dropfield_id)
        {
            // Field drops use the enemy level held by EnemyManager when Set runs, not the level
            // later passed to CalcStatus.
            System.Collections.Generic.List<ExcelData_Enemy.DropData> field_drops = DatabaseManager.DropField.GetDropFieldId(CommonLib.Singleton<EnemyManager>.Instance.Enemy_Lv, elem);

            foreach (ExcelData_Enemy.DropData field_drop in field_drops)
            {
                list_drop.Add(field_drop);
            }
        }

        sp_1 = _data.sp_1;
        sp_2 = _data.sp_2;
        sp_3 = _data.sp_3;
        act_type = _data.act_type;
        unit_type = _data.unit_type;
    }

    public void CalcStatus(int _lv=1)
    {
        int base_param = 100;

        int base_exp = 17;

        float mag_param = 1.9f;
        float mag_hp = 20;
        float mag_boss = 3.8f;

        //HP
        hp = (int)((_lv - 1) * mag_hp) + base_param;

        //ボス敵なら補正をかける
        if (isBoss)
        {
            // Bosses get 3.8 times the health, truncated: at level 1 that is 100 * 3.8 = 380.
            hp = (int)(hp * mag_boss);
        }

        // For example, a level 10 non-boss gets (9*20)+100 = 280, and hp_per 150 raises that to
        // 420.
        hp = (int)(hp * ((float)hp_per / 100.0f));

        // Level offset plus table value, clamped to 0..999, times 1.9, truncated, plus 100; level
        // 10 with atk 5 gives 14*1.9 = 26.6, so 26 + 100 = 126.
        atk = (int)((UnityEngine.Mathf.Clamp(_lv - 1 + atk,0,999) * mag_param))+ base_param;
        def = (int)((UnityEngine.Mathf.Clamp(_lv - 1 + def, 0, 999) * mag_param)) + base_param;
        mat = (int)((UnityEngine.Mathf.Clamp(_lv - 1 + mat, 0, 999) * mag_param)) + base_param;
        mdf = (int)((UnityEngine.Mathf.Clamp(_lv - 1 + mdf, 0, 999) * mag_param)) + base_param;
        spd = (int)((UnityEngine.Mathf.Clamp(_lv - 1 + spd, 0, 999) * mag_param)) + base_param;

		float tmp_exp = base_exp;
		// Compounds 6% per level above 1, so level 1 stays at 17 and level 3 floors 17*1.06*1.06 ≈
		// 19.1 to 19.
		for( int i = 1; i < _lv; i++ )
		{
			tmp_exp *= EXP_MAG;
		}

		exp = UnityEngine.Mathf.FloorToInt( tmp_exp );

        exp_mag /= 100.0f;

		// At level 1 with exp_mag 150, 17*1.5 = 25.5 truncates to 25.
		exp = (int)(exp * exp_mag);
        // Replaces the jewel value copied by Set; level 10 gives 280.
        jewel = (int)(_lv * JWEL_MAG);
	}

    // 毒状態時の攻撃低下割合
    private const float POISON_ATTACK_PER = 0.5f;
    // 麻痺状態時の攻撃低下割合
    private const float PARALYSIS_ATTACK_PER = 0.5f;
}
