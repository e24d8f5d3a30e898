using System;

using UnityEngine;

public class Layout_ActionButton : MonoBehaviour
{
	public ColMessage[] array_col_center;

	public ColMessage[] array_col_left;

	public ColMessage[] array_col_right;

	public void OnClickActionCenter()
	{
		CommonLib.Singleton<UiMainGame>.Instance.OnClickActionCenter();
	}

	public void OnClickActionLeft()
	{
		CommonLib.Singleton<UiMainGame>.Instance.OnClickActionLeft();
	}

	public void OnClickActionRight()
	{
		CommonLib.Singleton<UiMainGame>.Instance.OnClickActionRight();
	}

	/// <summary>
	/// Hooks each collider's message to the matching action, so tapping any collider in a group
	/// acts as pressing that button.
	/// </summary>
	private void Start()
	{
		ColMessage[] array = this.array_col_center;
		for (int i = 0; i < array.Length; i++)
		{
			ColMessage colMessage = array[i];
			colMessage.act = new System.Action(this.OnClickActionCenter);
		}
		ColMessage[] array2 = this.array_col_left;
		for (int i = 0; i < array2.Length; i++)
		{
			ColMessage colMessage2 = array2[i];
			colMessage2.act = new System.Action(this.OnClickActionLeft);
		}
		ColMessage[] array3 = this.array_col_right;
		for (int i = 0; i < array3.Length; i++)
		{
			ColMessage colMessage3 = array3[i];
			colMessage3.act = new System.Action(this.OnClickActionRight);
		}
	}
}
