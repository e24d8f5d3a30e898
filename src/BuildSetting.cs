/// <summary>
/// ビルドの設定
/// </summary>
public static class BuildSetting
{
	public const string version = "1.0.0";
}
