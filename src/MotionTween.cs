/*
 * Entrance effect: StartMotion hides the object at scale zero for the delay, then restores its
 * saved scale. A zero or negative delay shows it at once.
 */
using UnityEngine;

// 一覧の行などの登場モーション: 待ち時間のあいだ隠し (大きさ 0)、時間が来たら元の場所・大きさで出す
public class MotionTween : MonoBehaviour
{
	// 行ごとにずらす時間
	public const float LIST_INTERVAL_TIME = 0.05f;

	// MotionTweenManager から出すときの待ち時間
	public float delay = 0f;

	Vector3 scale_def;
	bool is_hide = false;
	int motion_no = 0;

	public void StartMotion(float _delay)
	{
		// Scale is saved only while visible, so a restart while hidden keeps the real size instead
		// of zero.
		if (!is_hide)
		{
			scale_def = transform.localScale;
		}
		// 前の待ちは取り消し
		int no = ++motion_no;
		if (_delay <= 0f)
		{
			Show();
			return;
		}
		is_hide = true;
		transform.localScale = Vector3.zero;
		TaskManager.WaitAfterExec(_delay, () =>
		{
			// 待つ間に消されたり、やり直されたりしたら何もしない
			if (this != null && no == motion_no)
			{
				Show();
			}
		});
	}

	void Show()
	{
		if (is_hide)
		{
			transform.localScale = scale_def;
			is_hide = false;
		}
	}
}
