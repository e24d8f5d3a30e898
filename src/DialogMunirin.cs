/*
 * Bounces a sprite in a loop, with a random sprite and one of four motions picked each time the
 * object is enabled. JumpStart drives each jump with iTween value tweens: their callbacks write
 * the height into nextPos and the spin straight onto the transform. Update copies nextPos to the
 * position every frame and, for the drifting motions, also moves its x. One loop takes 1.0 s: 0.3
 * s up, 0.3 s down, then a 0.2 s squash of childObj and a 0.2 s restore.
 */
using UnityEngine;
using System.Collections;

public class DialogMunirin : MonoBehaviour
{
	private const string KESERAN_NAME = "keseran_";

	private const float START_POS_Y = -220.0f;
	private const float TOP_POS_Y = -40.0f;

	private const float RIGHT_POS = 200.0f;
	private const float LEFT_POS = -200.0f;

	/// <summary> モーションタイプ </summary>
	public enum MoveType : int
	{
		JUMP_NORMAL,
		JUMP_RAN,
		JUMP_ROTATION,
		JUMP_RAN_ROTATION,
	}

	public MoveType moveType;

	public GameObject childObj;
	public UISprite keseSprite;

	/// <summary>
	/// Target local position. PositionValueY writes its y and Update its x, and Update applies it
	/// every frame.
	/// </summary>
	private Vector3 nextPos = Vector3.zero;

	/// <summary>
	/// Signed horizontal drift speed in units per second, set to 5–15 in either direction at the
	/// start of each jump.
	/// </summary>
	private float dir = 0.0f;

	private float jumpPos;

	private bool isJump;
	private bool isEndJump;


	//サブルーチン

	void OnEnable()
	{
		MoveStart();
	}

	//総集編
	public void MoveStart()
	{
		Init();

		// Random.Range with ints excludes the upper bound, so this yields 0–3, which covers all
		// four MoveType values.
		moveType = (MoveType)Random.Range(0, 4);

		StartCoroutine(JumpStart());
	}

	//初期化
	public void Init()
	{
		iTween.Stop(gameObject);
		iTween.Stop(childObj);

		// Picks one of five sprites, suffix 1 to 5.
		keseSprite.spriteName = KESERAN_NAME + Random.Range(1, 6).ToString();

		nextPos = new Vector3(0, START_POS_Y);

		transform.localRotation = Quaternion.identity;
		transform.localPosition = new Vector3(0, START_POS_Y);
	}


	private void DoInit()
	{
		keseSprite = childObj.GetComponent<UISprite>();

	}


	void Update()
	{
		transform.localPosition = nextPos;

		switch (moveType)
		{
			case MoveType.JUMP_RAN:
			case MoveType.JUMP_RAN_ROTATION:
				Vector3 lPos = transform.localPosition;
				// Tests the step before taking it. With dir 10, x 199 and a 0.2 s frame, 199 + 2
				// exceeds 200, so dir becomes -10 and nextPos moves left to 197.
				if (lPos.x + (dir * Time.deltaTime) > RIGHT_POS || transform.localPosition.x + (dir * Time.deltaTime) < LEFT_POS)
				{
					dir = -dir;
				}

				// Drift only happens while airborne, so the sprite keeps its x during the squash.
				if (isJump)
				nextPos.x += dir * Time.deltaTime;

				break;

		}

	}


	//回転処理
	void RotationValue(float _val)
	{
		transform.localRotation = Quaternion.Euler(0, 0, _val);
	}

	//y方向の動作
	void PositionValueY(float _val)
	{
		nextPos.y = _val;
	}

	/// <summary> 共通部分 </summary>
	public IEnumerator JumpStart()
	{
		while (true)
		{
			float JUMP_TIME = 0.3f;


			if (moveType == MoveType.JUMP_RAN || moveType == MoveType.JUMP_RAN_ROTATION)
			{
				dir = Random.Range(5.0f, 15.0f);
				if (Random.value > 0.5f) dir = -dir;
			}

			isJump = true;

			//回転つきのやつ
			if (moveType == MoveType.JUMP_ROTATION || moveType == MoveType.JUMP_RAN_ROTATION)
			{
				bool isRight = Random.value > 0.5f;

				// Spins a full turn over both halves of the jump (0.6 s), clockwise or
				// counter-clockwise at random.
				iTween.ValueTo(gameObject, iTween.Hash("from", isRight ? 0f : 360f, "to", isRight ? 360f : 0f, "time", JUMP_TIME * 2f, "onupdate", "RotationValue", "onupdatetarget", gameObject, "easetype", iTween.EaseType.linear));

			}


			//指定位置まで移動
			iTween.ValueTo(gameObject, iTween.Hash("from", START_POS_Y, "to", TOP_POS_Y, "time", JUMP_TIME, "onupdate", "PositionValueY", "onupdatetarget", gameObject, "easetype", iTween.EaseType.easeOutCubic));
			yield return new WaitForSeconds(JUMP_TIME);

			//開始位置まで移動
			iTween.ValueTo(gameObject, iTween.Hash("time", JUMP_TIME, "from", TOP_POS_Y, "to", START_POS_Y, "onupdate", "PositionValueY", "onupdatetarget", gameObject, "easetype", iTween.EaseType.easeInCubic));
			yield return new WaitForSeconds(JUMP_TIME);

			isJump = false;

			iTween.ScaleTo(childObj, new Vector3(1, 0.85f, 1), 0.2f);
			yield return new WaitForSeconds(0.2f);

			iTween.ScaleTo(childObj, new Vector3(1, 1, 1), 0.2f);
			yield return new WaitForSeconds(0.2f);

			if (isEndJump)
			{
				yield break;
			}

		}
	}



}
