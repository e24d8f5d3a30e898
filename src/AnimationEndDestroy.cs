using UnityEngine;
using CommonLib;

/// <summary>
/// Sets an Animator bool and destroys the object one second after the current state's length.
/// </summary>
public class AnimationEndDestroy : BaseTask
{
	private Animator modelAnimation;

	public bool GoAnimation; 
	public string animationFlg;

	public override void DoInit(){}

    public override void DoUpdate() {}

	void Start ()
	{
		modelAnimation = transform.GetComponent<Animator>();
	}
	
	void Update () 
	{
		// Setting GoAnimation to true triggers the animation once, and the flag is then reset.
		if(GoAnimation == true)
		{
			Debug.Log ("startAnimation");
			coinBagAnimation();
			GoAnimation = false;
		}
	}

	public void coinBagAnimation()
	{
		modelAnimation.SetBool(animationFlg,true);
		AnimatorStateInfo stateInfo = this.modelAnimation.GetCurrentAnimatorStateInfo(0);
		Debug.Log(stateInfo.length + 1f);
		// The animator enters the new state at its next update, so the length is read a frame
		// after SetBool.
		TaskManager.WaitAfterExec(0f, () => Destroy(this.gameObject,modelAnimation.GetCurrentAnimatorStateInfo(0).length + 1f));
	}
}
