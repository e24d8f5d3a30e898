/*
 * Serializable stat records. Status_Base holds level and six stats. Status_Player adds a copy from
 * a base record and the reduction applied to a companion who is not a friend.
 */
using System;

/// <summary>
/// ステータスの基本値
/// </summary>
[Serializable]
public class Status_Base
{
	// SkillManager の成長スキルは ID の桁 - 1 をこの順で読む (0 = Hp)
	public enum Type
	{
		None = -1,
		Hp,
		Mp,
		Atk,
		Def,
		Mat,
		Mdf,
		Spd,
	}

	public int level;
	public int hp;
	public int mp;
	public int atk;
	public int def;
	public int mat;
	public int mdf;
	public int spd;
}

/// <summary>
/// プレイヤー(とフレンド)のステータス
/// </summary>
[Serializable]
public class Status_Player : Status_Base
{
	// 一緒に行く相手がフレンドでない時の能力の割合
	private const float TOGETHER_SCALE_OTHER = 0.8f;

	public Status_Player()
	{
	}

	public Status_Player(Status_Base _src)
	{
		// Copies field by field, so later changes to this object leave the source unchanged.
		level = _src.level;
		hp = _src.hp;
		mp = _src.mp;
		atk = _src.atk;
		def = _src.def;
		mat = _src.mat;
		mdf = _src.mdf;
		spd = _src.spd;
	}

	// 同行者の能力補正: フレンドはそのまま、それ以外は 8 割
	public void CalcTogetherScale(bool _is_friend)
	{
		if (_is_friend) return;
		// The int cast truncates: an atk of 13 becomes (int)10.4 = 10. Level, hp and mp are not
		// scaled. Each call scales again.
		atk = (int)(atk * TOGETHER_SCALE_OTHER);
		def = (int)(def * TOGETHER_SCALE_OTHER);
		mat = (int)(mat * TOGETHER_SCALE_OTHER);
		mdf = (int)(mdf * TOGETHER_SCALE_OTHER);
		spd = (int)(spd * TOGETHER_SCALE_OTHER);
	}
}
