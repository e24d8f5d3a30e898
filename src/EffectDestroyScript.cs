using UnityEngine;
using CommonLib;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Starts a skill effect after a small delay, plays its sounds and destroys it when the particle
/// system has run.
/// </summary>
public class EffectDestroyScript : BaseTask
{
    /// <summary> 継続時間誤差 </summary>
    const float EFFECT_DELAY_TIME = 0.1f;

    /// <summary> スキル・必殺・アルティメットのエフェクト名 </summary>
    public string SkillName;
    public bool lotRandomEffect = false;
    public bool NoDestroy = false;

    /// <summary> ダメージ数 </summary>
    [SerializeField]
    public int dmg_Count;

    /// <summary> エフェクトの持続時間 </summary>
    [SerializeField]
    public float effect_Time;

    /// <summary> Effectの再生時間とダメージが出るまでのDelayを合わせる </summary>
    [SerializeField]
    public float[] damageDelay = new float[20];

    /// <summary> SEの設定 </summary>
    [System.Serializable]
    public class SeSetting
    {
        public float delay;
        public AudioManager.SE seName;
    };

    /// <summary> SEの設定 </summary>
     [SerializeField]
    public SeSetting[] seSetting = new SeSetting[10];

    ParticleSystem pSystem;

    /// <summary>
    /// Every entry in seSetting must be set, because a null entry throws here.
    /// </summary>
    public override void DoInit()
    {
        StartCoroutine(ParticleSystemPlay());

        //　任意でディレイが掛けられるSEプレイヤー
        for (int i = 0; i < seSetting.Length; i++)
        {
            StartCoroutine(SE_Start(seSetting[i].seName , seSetting[i].delay));
        }

		//　エフェクトの角度を　ランダムに計算
		if (lotRandomEffect) {
			transform.localEulerAngles = new Vector3(0, 0 , Random.Range(0f, 360f));
		}

		// The last child that has a ParticleSystem is kept; with none, the object's own is used.
		pSystem = GetComponent<ParticleSystem>();
		foreach (Transform child in transform)
		{
			if (child.gameObject.GetComponent<ParticleSystem>() != null)
			{
				pSystem = child.gameObject.GetComponent<ParticleSystem>();
			}
		}

        if(!NoDestroy)
        {
            // The object lasts the particle duration plus 0.1 seconds, matching the delay before
            // it is shown.
            Destroy(gameObject, pSystem.duration + EFFECT_DELAY_TIME);
        }
    }

    /// <summary> SEを再生 </summary>
    IEnumerator SE_Start(AudioManager.SE name , float Delay)
    {
        // Each sound is shifted by the same 0.1 seconds that delays the particles, so sound and
        // visuals stay in step.
        yield return new WaitForSeconds(Delay + EFFECT_DELAY_TIME);
        Singleton<AudioManager>.Instance.PlaySe(name, -1);
        yield return new WaitForSeconds(EFFECT_DELAY_TIME);
    }

    /// <summary> ダメージを再生してSEを再生 </summary>
    IEnumerator DamageEffect_Start(float Delay)
    {
        // Shows a fixed "9999" damage number at the enemy root after the delay.
        yield return new WaitForSeconds(Delay);

        // ダメージ
        GameObject obj = EffectManager.Add_UI(EffectManager.Type.Damage_Font, UiMainGame.RootEnemy.LocalPos());
        Effect_DamageFont damage = obj.GetComponent<Effect_DamageFont>();
        damage.Set("9999", true, Effect_DamageFont.SpriteType.Normal);
    }

    /// <summary> 誤差調整からのエフェクト表示 </summary>
    IEnumerator ParticleSystemPlay()
    {
        yield return new WaitForSeconds(EFFECT_DELAY_TIME);
        // This runs after DoInit has set pSystem, because the wait comes first.
        pSystem.gameObject.SetActive(true);
    }

    void Start()
	{
    }
	
	// Update is called once per frame
	void Update () 
	{		
	}
}
