/*
 * Starts every child MotionTween, inactive ones included, each with its own delay.
 */
using UnityEngine;

// 画面を開いたときに、下にある MotionTween の登場モーションをまとめて再生
public class MotionTweenManager : MonoBehaviour
{
	public void StartMotion()
	{
		foreach (MotionTween tween in GetComponentsInChildren<MotionTween>(true))
		{
			tween.StartMotion(tween.delay);
		}
	}
}
