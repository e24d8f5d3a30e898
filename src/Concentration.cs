/*
 * One card of the memory mini-game. MiniGameMain passes it its reference and deals it with
 * StartDistribute, an iTween move whose completion calls SetStopCard. A tap on a face-down,
 * unmatched card with its button enabled notifies TouchCheck, flips the card face up over
 * TURN_TIME, and only then asks CheckCard to judge card_id. The other coroutines (flip back, clear
 * spin, pair pulse) are public for MiniGameMain to run. is_front, isCheck and is_button_enabled
 * together decide whether a tap counts.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// ミニゲーム (神経衰弱) のカード 1 枚. 配られ、タップでめくって MiniGameMain に判定させる.
/// </summary>
public class Concentration : MonoBehaviour
{
	private const float DEAL_TIME = 0.3f;				// 配る移動
	private const float TURN_TIME = 0.3f;				// めくる
	private const float ROTATE_TIME = 0.1f;				// クリア時の 1 回転
	private const float CORRECT_TIME = 0.3f;			// ペア成立の拡大
	private const float CORRECT_SCALE = 1.2f;
	private const string SPRITE_FACE = "minigame_card_";	// + card_no
	private const string SPRITE_TAILS = "minigame_card_back";

	public int card_id;									// 並びの番号 (MiniGameMain.main_card の添字)
	public int card_no;									// 表の絵柄
	public int pairId;									// 同じ値どうしがペア
	public bool isCheck;								// ペアが揃った

	public UISprite sp_card;							// カードの絵
	public UIButton button;								// タップ (onClick → OnClickCard)

	private MiniGameMain main;
	private bool is_front;
	private bool is_button_enabled;
	private int drawing_order;

	public int DrawingOrder
	{
		get { return drawing_order; }
	}

	/// <summary>
	/// Cards start untappable; SetButtonEnabled(true) must be called before OnClickCard does
	/// anything.
	/// </summary>
	void Awake()
	{
		SetButtonEnabled(false);
	}

	public void SetConcentrationMain(MiniGameMain _main)
	{
		main = _main;
	}

	/// <summary>重なり順 (NGUI の depth にあたる).</summary>
	public void SetDrawingOrder(int _order)
	{
		drawing_order = _order;
	}

	public void SetButtonEnabled(bool _enable)
	{
		is_button_enabled = _enable;
		// The button may be unassigned; is_button_enabled still gates OnClickCard on its own.
		if (button != null)
		{
			button.isEnabled = _enable;
		}
	}

	/// <summary>裏向きの見た目にする.</summary>
	public void ChangeCard_Tails()
	{
		is_front = false;
		sp_card.spriteName = SPRITE_TAILS;
	}

	/// <summary>山札から _pos (ワールド座標) へ配る. 着いたら MiniGameMain.SetStopCard.</summary>
	public void StartDistribute(Vector3 _pos)
	{
		// iTween calls "oncomplete" by name on this gameObject, so renaming DistributeEnd would
		// silently stop SetStopCard from being called.
		iTween.MoveTo(gameObject, iTween.Hash("position", _pos, "time", DEAL_TIME, "oncomplete", "DistributeEnd"));
	}

	private void DistributeEnd()
	{
		main.SetStopCard();
	}

	/// <summary>タップ: 裏向きで未成立ならめくって判定へ.</summary>
	public void OnClickCard()
	{
		// Rejects taps while disabled, while already face up (including mid-flip after the sprite
		// swap), or after the pair is matched.
		if (is_button_enabled == false || is_front || isCheck)
		{
			return;
		}
		// TouchCheck runs before the flip starts; CheckCard runs only after it ends.
		main.TouchCheck();
		StartCoroutine(TurnAndCheck());
	}

	private IEnumerator TurnAndCheck()
	{
		yield return StartCoroutine(TurnCard(true));
		// Judged only once the face is fully showing.
		main.CheckCard(card_id);
	}

	/// <summary>表 (true) か裏 (false) へめくる. 半分で絵を替える.</summary>
	public IEnumerator TurnCard(bool _is_front)
	{
		// The sprite swaps at the midpoint: wait 0.15 s, change the face, wait another 0.15 s, for
		// 0.3 s in total.
		yield return new WaitForSeconds(TURN_TIME * 0.5f);
		is_front = _is_front;
		sp_card.spriteName = _is_front ? SPRITE_FACE + card_no : SPRITE_TAILS;
		yield return new WaitForSeconds(TURN_TIME * 0.5f);
	}

	/// <summary>_num 回、縦軸で回す (クリア時).</summary>
	public IEnumerator RotateCard(int _num)
	{
		float time = 0f;
		float total = ROTATE_TIME * _num;
		while (time < total)
		{
			time += Time.deltaTime;
			// Each turn takes ROTATE_TIME. With _num = 3, at time 0.15 the angle is 540°, and Min
			// caps it at 1080°. When _num is 0 or less the loop never runs.
			transform.SetLocalRotationY(360f * Mathf.Min(time / ROTATE_TIME, _num));
			yield return null;
		}
		// Snaps back to 0° so the last frame's overshoot never remains.
		transform.SetLocalRotationY(0f);
	}

	/// <summary>ペア成立: 少し大きくして戻す.</summary>
	public IEnumerator PairCorrectDirection()
	{
		// The scale jumps to 1.2 with no tween, holds for CORRECT_TIME, then jumps back.
		transform.localScale = Vector3.one * CORRECT_SCALE;
		yield return new WaitForSeconds(CORRECT_TIME);
		transform.localScale = Vector3.one;
	}
}
