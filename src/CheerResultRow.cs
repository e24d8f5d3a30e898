using UnityEngine;

/// <summary>
/// 応援・一括受け取りの結果ダイアログの一行
/// </summary>
public class CheerResultRow : MonoBehaviour
{
	public UILabel label_name;
}
