using UnityEngine;

/// <summary>
/// 押した瞬間に act_press を呼ぶ (NGUI の OnPress)
/// </summary>
public class PressToCall : MonoBehaviour
{
	public System.Action act_press;

	public void OnPress(bool _is_down)
	{
		if (_is_down && act_press != null)
		{
			act_press();
		}
	}
}
