using UnityEngine;

/// <summary>
/// 闘技場のピース 1 体. 種類の絵を出し、攻撃で種類ごとのエフェクトを出す.
/// </summary>
public class ColosseumPlayerAnime : MonoBehaviour
{
	// ColosseumAnimeEffect.Effect はこの順. Ghost は最後に足された種類
	public enum CharaKind
	{
		SwordsMan,
		Lancer,
		Dwarf,
		Elf,
		Therianthrope,
		Ghost,
	}

	public const int KIND_NUM = 6;

	private const string SPRITE_CHARA = "colosseum_chara_";		// + 種類の番号

	public UISprite sp_chara;							// ピースの絵
	public ColosseumAnimeEffect anime_effect;			// 攻撃エフェクト (無ければ出さない)

	private CharaKind kind;

	public CharaKind Kind
	{
		get { return kind; }
	}

	public void SetKind(CharaKind _kind)
	{
		kind = _kind;
		if (sp_chara != null)
		{
			sp_chara.spriteName = SPRITE_CHARA + (int)_kind;
		}
	}

	/// <summary>攻撃 (効果音とエフェクトは ColosseumAnimeEffect が出す).</summary>
	public void Attack()
	{
		if (anime_effect != null)
		{
			anime_effect.Process(kind);
		}
	}
}
