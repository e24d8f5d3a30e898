/// <summary>
/// デバッグ用の切り替え
/// </summary>
public static class DebugManager
{
	// ダンジョンの地形を敵の属性の色で塗る
	public static bool is_dungeon_color = true;
}
