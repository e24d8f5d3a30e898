/*
 * Ramps the particle material's _Dissolve up from 0, or down from 1, reaching the far end after
 * duration seconds; the value keeps changing after that.
 */
using UnityEngine;

public class dissolveAnimationScript : MonoBehaviour
{
    public float duration;
	public bool startZero;

    Material water;

    float setTime;

    ParticleSystem effect;
	void Start () {
        water = GetComponent<ParticleSystemRenderer>().material;
	}
	

	void Update () {
        setTime += Time.deltaTime / duration;
		if( startZero ){
            water.SetFloat("_Dissolve", setTime);
        }
		else {
            water.SetFloat("_Dissolve", 1-setTime);
        }
	}
}
