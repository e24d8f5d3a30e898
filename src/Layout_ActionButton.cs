/*
 * Routes the center, left and right action buttons to the matching UiMainGame handlers, through
 * the public click methods and through each ColMessage collider listed for that side.
 */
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
	/// Binds each ColMessage in the three arrays to the forwarder for its side; an empty array
	/// binds nothing.
	/// </summary>
	private void Start()
	{
		for (int i = 0; i < this.array_col_center.Length; i++)
		{
			this.array_col_center[i].act = new System.Action(this.OnClickActionCenter);
		}
		for (int i = 0; i < this.array_col_left.Length; i++)
		{
			this.array_col_left[i].act = new System.Action(this.OnClickActionLeft);
		}
		for (int i = 0; i < this.array_col_right.Length; i++)
		{
			this.array_col_right[i].act = new System.Action(this.OnClickActionRight);
		}
	}
}
