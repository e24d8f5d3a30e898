using System.Collections;
using UnityEngine;
using CommonLib;

/// <summary>
/// ガチャ演出 (Resources "Home/GachaAnimator_Frend" / "Home/GachaAnimator_Orb" の根). 抽選は Layout_Gacha が済ませている.
/// 球が出る → Layout_Gacha を WAIT_SPHERE に → orbSwipe で投げる → 割れたら StartSphireBreakAnim
/// → アイテムのタップ (itemTap) で次の球が飛んで割れる (タップ待ちは最初の球だけ: Layout_Gacha は WAIT_SPHERE で
/// 割った数を 0 に戻す). Skip は出る途中・飛ぶ途中を飛ばす.
/// </summary>
public class GachaManager : MonoBehaviour
{
	private enum Phase
	{
		None,
		SceneIn,		// 球が出てくる
		WaitSphere,		// 球のタップ待ち
		Throw,			// 投げた
		Break,			// 割れた (アイテム表示は Layout_Gacha)
	}

	private const float SCENE_IN_TIME = 1.0f;			// 球が出るまで
	private const float THROW_TIME = 1.5f;				// 投げてから割れるまで (Layout_Gacha の効果音は 1.3 秒まで)

	public ParticleSystem SphereBreakEffect;			// 球が割れるエフェクト (Layout_Gacha が止めて隠す)
	public GameObject[] array_obj_sphere;				// 球 (レア度順)

	private int cnt_max;
	private int cnt_current;
	private int[] array_grade;
	private Phase phase = Phase.None;
	private Coroutine co_wait;

	/// <summary>引いた数と各アイテムのレア度.</summary>
	public void gachaSet(int _cnt, int[] _array_grade)
	{
		cnt_max = _cnt;
		array_grade = _array_grade;
		cnt_current = 0;
	}

	/// <summary>演出開始: 最初の球を出す.</summary>
	public void gachaSceneIn()
	{
		SceneIn();
	}

	/// <summary>球を投げる.</summary>
	public void orbSwipe()
	{
		if (phase != Phase.WaitSphere)
		{
			return;
		}
		Throw();
	}

	/// <summary>飛ばす: 出る途中ならタップ待ちへ、投げた途中なら割る.</summary>
	public void Skip()
	{
		switch (phase)
		{
			case Phase.SceneIn:
				StopWait();
				SphereReady();
				break;
			case Phase.Throw:
				StopWait();
				Break();
				break;
		}
	}

	/// <summary>アイテム表示のタップ後: 残りがあれば次の球を投げる.</summary>
	public void itemTap()
	{
		if (phase != Phase.Break)
		{
			return;
		}
		cnt_current++;
		if (cnt_current < cnt_max)
		{
			ShowSphere();
			Throw();
		}
		else
		{
			phase = Phase.None;
		}
	}

	private void SceneIn()
	{
		phase = Phase.SceneIn;
		ShowSphere();
		StopWait();
		co_wait = StartCoroutine(WaitAfter(SCENE_IN_TIME, SphereReady));
	}

	// 今の球 (レア度の球) だけを出す
	private void ShowSphere()
	{
		for (int i = 0; i < array_obj_sphere.Length; ++i)
		{
			array_obj_sphere[i].SetActive(i == array_grade[cnt_current]);
		}
	}

	private void Throw()
	{
		phase = Phase.Throw;
		StopWait();
		co_wait = StartCoroutine(WaitAfter(THROW_TIME, Break));
	}

	private void SphereReady()
	{
		phase = Phase.WaitSphere;
		Singleton<Layout_Gacha>.Instance.GachaState = Layout_Gacha.State.WAIT_SPHERE;
	}

	private void Break()
	{
		phase = Phase.Break;
		foreach (GameObject obj in array_obj_sphere)
		{
			obj.SetActive(false);
		}
		SphereBreakEffect.gameObject.SetActive(true);
		SphereBreakEffect.Play();
		Singleton<Layout_Gacha>.Instance.StartSphireBreakAnim();
	}

	private void StopWait()
	{
		if (co_wait != null)
		{
			StopCoroutine(co_wait);
			co_wait = null;
		}
	}

	private IEnumerator WaitAfter(float _time, System.Action _act)
	{
		yield return new WaitForSeconds(_time);
		co_wait = null;
		_act();
	}
}
