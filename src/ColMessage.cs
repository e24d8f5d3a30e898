using UnityEngine;

/// <summary>
/// コライダーを押したら act を呼ぶ (NGUI の OnClick)
/// </summary>
public class ColMessage : MonoBehaviour
{
	public System.Action act;

	public void OnClick()
	{
		if (act != null)
		{
			act();
		}
	}
}
