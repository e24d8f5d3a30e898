/// <summary>
/// チュートリアルの記録スロット (SaveDataManager.Get/SetTutorialData、ナビゲーターの SceneType - 8)
/// </summary>
public enum Tutorial
{
	DUNGEON = 0,
	HOME,
	QUEST,
	ITEM,
	SHOP,
	GACHA,
	ETC,
	COLOSSEUM,
	BAR,
	LEGION_BRANCH,
}

/// <summary>
/// チュートリアルの状態
/// </summary>
public static class TutorialState
{
	// スロットの値 (0 = 未実施)
	public enum DisplayStatus
	{
		NONE = 0,
		CLEAR = 1,
	}
}
