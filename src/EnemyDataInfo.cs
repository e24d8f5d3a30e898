/*
 * Each update shows the current enemy's status ailments and stat-down effects as icons. An ailment
 * icon is lit when EnemyManager reports that ailment, and a debuff icon when its count is above
 * zero. Reset hides every icon.
 */
using CommonLib;

/// <summary>
/// 戦闘中の敵の状態異常と能力ダウンのアイコン
/// </summary>
public class EnemyDataInfo : BaseTask
{
	public UISprite[] array_sp_aliment;		// Layout_BattlePlayerStatus.Aliment 順
	public UISprite[] array_sp_debuff;		// ExcelData_Skill.TargetStatus 順 (EnemyManager.debuff_cnt)

	// 敵が替わったら全部消す
	public void Reset()
	{
		foreach (UISprite sp in array_sp_aliment)
		{
			sp.enabled = false;
		}
		foreach (UISprite sp in array_sp_debuff)
		{
			sp.enabled = false;
		}
	}

	public override void DoUpdate()
	{
		EnemyManager enemy = EnemyManager.Instance;
		// Index i is an Aliment value mapped to its ailment flag, so this array may hold at most
		// Aliment.MAX entries.
		for (int i = 0; i < array_sp_aliment.Length; i++)
		{
			array_sp_aliment[i].enabled = enemy.IsStatusAilment(Layout_BattlePlayerStatus.ToStatusAilment((Layout_BattlePlayerStatus.Aliment)i));
		}
		for (int i = 0; i < array_sp_debuff.Length; i++)
		{
			array_sp_debuff[i].enabled = enemy.debuff_cnt[i] > 0;
		}
	}
}
