/*
 * Supplies fixed UI colours and, for each terrain, a five-entry array of element tints scaled to a
 * given brightness. Every array comes from Tints, so wind, element value 3, is read at index 2 in
 * any of them.
 */
using UnityEngine;

/// <summary>
/// 画面で使う色。属性ごとの配列は 炎・水・風・闇・光 の順 (ExcelData の Element - 1)
/// </summary>
public static class ColorTable
{
	// 選択中の枠
	public static readonly Color SortFrameEnable		= new Color(1f, 0.8f, 0.2f, 1f);
	public static readonly Color TabDisable				= new Color(0.5f, 0.5f, 0.5f, 1f);
	public static readonly Color Favorite_Enable		= new Color(1f, 0.35f, 0.5f, 1f);
	public static readonly Color Favorite_Disable		= new Color(0.4f, 0.4f, 0.4f, 1f);
	public static readonly Color SkillLog_Friend		= new Color(0.6f, 0.9f, 1f, 1f);

	// 背景
	public static readonly Color HomeBackground			= new Color(0.55f, 0.75f, 0.95f, 1f);
	public static readonly Color CommonBack_EventDungeon = new Color(0.8f, 0.6f, 1f, 1f);

	// クエスト中の枠 (危険・状態異常)
	public static readonly Color QuestDangerDef			= new Color(1f, 0.3f, 0.3f, 1f);
	public static readonly Color QuestDangerDisable		= new Color(0.5f, 0.15f, 0.15f, 1f);
	public static readonly Color QuestAlimentDef		= new Color(0.7f, 0.4f, 1f, 1f);
	public static readonly Color QuestAlimentDisable	= new Color(0.35f, 0.2f, 0.5f, 1f);

	// 敵の表示・非表示の半透明
	public static readonly Color DisableAlpha			= new Color(1f, 1f, 1f, 0f);
	public static readonly Color DisableAlpha_Black		= new Color(0f, 0f, 0f, 0f);

	// 霧の色 (地形ごと)
	public static readonly Color[] Fog_Cave_Color		= Tints(0.3f);
	public static readonly Color[] Fog_Forest_Color		= Tints(0.6f);
	public static readonly Color[] Fog_Temple_Color		= Tints(0.5f);
	public static readonly Color[] Fog_Desert_Color		= Tints(0.8f);
	public static readonly Color[] Fog_Tower_Color		= Tints(0.45f);
	public static readonly Color[] Fog_Remain_Color		= Tints(0.55f);
	public static readonly Color[] Fog_River_Color		= Tints(0.7f);

	// 舞う粒の色
	public static readonly Color[] Map_Effect_Color		= Tints(1f);

	// 地形の色
	public static readonly Color[] Map_Cave_Color		= Tints(0.8f);
	public static readonly Color[] Map_Forest_Color		= Tints(0.9f);
	public static readonly Color[] Map_Forest_Tree_Color = Tints(0.85f);
	public static readonly Color[] Map_Temple_Color		= Tints(0.9f);
	public static readonly Color[] Map_Desert_Color		= Tints(0.95f);
	public static readonly Color[] Map_Desert_Tree_Color = Tints(0.85f);
	public static readonly Color[] Map_Tower_Color		= Tints(0.85f);
	public static readonly Color[] Map_Remain_Color		= Tints(0.9f);
	public static readonly Color[] Map_Remain_Tree_Color = Tints(0.8f);
	public static readonly Color[] Map_River_Color		= Tints(0.9f);
	public static readonly Color[] Map_River_Tree_Color	= Tints(0.85f);
	public static readonly Color[] Map_River_Water_Color = Tints(1f);

	// 属性の色に明るさ _k を掛けたもの
	static Color[] Tints(float _k)
	{
		// A new array is built on every call, which is what lets the loop below scale it in place.
		Color[] tint = new Color[]
		{
			new Color(1f, 0.55f, 0.45f, 1f),	// 炎
			new Color(0.5f, 0.7f, 1f, 1f),		// 水
			new Color(0.6f, 1f, 0.6f, 1f),		// 風
			new Color(0.6f, 0.5f, 0.8f, 1f),	// 闇
			new Color(1f, 1f, 0.7f, 1f),		// 光
		};
		for (int i = 0; i < tint.Length; ++i)
		{
			// Scales only red, green and blue and sets alpha to 1; for example, a brightness of
			// 0.3 turns the fire entry into (0.3, 0.165, 0.135, 1).
			tint[i] = new Color(tint[i].r * _k, tint[i].g * _k, tint[i].b * _k, 1f);
		}
		return tint;
	}
}
