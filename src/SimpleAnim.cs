/*
 * Loops a sprite through named frames at a fixed interval. The owner calls DoUpdate each frame,
 * and Reset or DoInit return to the first frame. An empty frame array leaves the sprite untouched.
 */
using UnityEngine;
using CommonLib;

/// <summary>
/// スプライトのコマ送りアニメ (繰り返し)。持ち主が DoUpdate を呼ぶ
/// </summary>
public class SimpleAnim : BaseTask
{
	public UISprite sp_target;
	public string[] array_sprite_name;		// コマの順
	public float interval = 0.1f;			// 1 コマの秒数

	private int idx;
	private float time;

	public override void DoInit()
	{
		Reset();
	}

	// 最初のコマから
	public void Reset()
	{
		idx = 0;
		time = 0f;
		SetSprite();
	}

	public override void DoUpdate()
	{
		if (array_sprite_name.Length == 0)
		{
			return;
		}
		time += Time.deltaTime;
		if (time < interval)
		{
			return;
		}
		// Subtracting keeps the leftover time. With an interval of 0.1 and a 0.15 s frame, 0.05
		// carries over. At most one frame advances per call.
		time -= interval;
		idx = (idx + 1) % array_sprite_name.Length;
		SetSprite();
	}

	private void SetSprite()
	{
		if (array_sprite_name.Length > 0)
		{
			sp_target.spriteName = array_sprite_name[idx];
		}
	}
}
