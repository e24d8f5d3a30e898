/*
 * Plays a coin burst: DoInit finds each coin's coinMesh and lightPillar children, then
 * animationStart plays tap sounds and starts a coroutine that tweens every coin and destroys the
 * object after two seconds.
 */
using UnityEngine;
using System.Collections;
using CommonLib;

public class CoinAnimationScript : BaseTask {

    public GameObject[] coins = new GameObject[5];

    private GameObject[] coinMesh = new GameObject[10];
    private GameObject[] lightPiller = new GameObject[10];

    public ParticleSystem shineEffect;

    public float jumpPosMax;
    public float jumpPosMinimum;

    public float rotMax;
    public float rotMinimum;

	/// <summary>
	/// Must run before animationStart, because the coroutine reads the child objects stored here at
	/// the same index as each coin.
	/// </summary>
	public override void DoInit ()
	{
		for (int i = 0; coins.Length > i; i++) 
		{
			coinMesh[i] = coins[i].transform.FindChild("coinMesh").gameObject;
			lightPiller[i] = coins[i].transform.FindChild("lightPillar").gameObject;
		
		}
	}

	public void animationStart()
	{
		//播放音效
		if (gameObject.name.IndexOf("Many") > 0){
			// A name containing "Many" or "Medium" after its first character adds a second tap
			// 0.15 seconds later; a name with both gets three taps.
			TaskManager.WaitAfterExec(0.15f,()=>{
				Singleton<AudioManager>.Instance.PlaySe(AudioManager.SE.CoinTap , -1);
			});
		}
		if (gameObject.name.IndexOf("Medium") > 0) {
			TaskManager.WaitAfterExec (0.15f, () => {
				Singleton<AudioManager>.Instance.PlaySe(AudioManager.SE.CoinTap , -1);
			});
		}

		Singleton<AudioManager>.Instance.PlaySe (AudioManager.SE.CoinTap , -1); //Coin落下音



		StartCoroutine(coinAnimation());
	}

    public override void DoUpdate()
    {}
    IEnumerator coinAnimation()
	{

		ParticleSystem.EmissionModule em = shineEffect.emission;
		em.enabled = false;

		for (int i = 0; coins.Length > i; i++)
		{
			lightPiller[i].SetActive(true);

			iTween.MoveTo(coinMesh[i],iTween.Hash("y",Random.Range(jumpPosMax,jumpPosMinimum),
				"time" , 1f , "easetype", iTween.EaseType.easeOutQuint));

			iTween.RotateAdd(coinMesh[i],iTween.Hash("z",Random.Range(rotMax,rotMinimum),
				"time" , 1.5f , "easetype", iTween.EaseType.easeOutCubic));

			iTween.ColorTo(coinMesh[i],iTween.Hash("a",0f,"time" , 0.8f , "easetype", iTween.EaseType.easeInCubic));
		} 

		// Two seconds outlasts the longest tween, the 1.5 second spin, so every coin has finished
		// before the object is destroyed.
		yield return new WaitForSeconds(2f);
		Destroy(this.gameObject);
	} 
}
