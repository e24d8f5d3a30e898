/// <summary>
/// サーバに置く文字列の並び
/// status: "atk/def/mat/mdf/spd" (素のステータス)
/// weapon: 武器 1 本が "item_id/level/enchant_id"、武器同士は ':' で区切る
/// </summary>
public static class NetworkDataDefine
{
	public const int STATUS_DATA_ATK = 0;
	public const int STATUS_DATA_DEF = 1;
	public const int STATUS_DATA_MAT = 2;
	public const int STATUS_DATA_MDF = 3;
	public const int STATUS_DATA_SPD = 4;

	public const int WEAPON_DATA_ID = 0;
	public const int WEAPON_DATA_LEVEL = 1;
	public const int WEAPON_DATA_ENCHANT_ID = 2;
}
