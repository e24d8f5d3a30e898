/*
 * Animation event that clears straight movement, then runs MainGameManager's event check.
 */
using UnityEngine;

public class CameraMainGame : MonoBehaviour {
	public Animator animator;

	public void Anim_CallMoveEnd(float theValue) {

		animator.SetBool("is_move_straight", false);
		CommonLib.Singleton<MainGameManager>.Instance.CheckEvent ();
	}

}
