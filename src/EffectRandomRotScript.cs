using UnityEngine;
using CommonLib;

public class EffectRandomRotScript : BaseTask {

	// Use this for initialization
	public override void DoInit()
    {
	
	}

    void Start()
    {
        // Picks a random Z rotation once when the object starts.
        transform.localEulerAngles = new Vector3(0, 0, Random.Range(0f, 360f));
    }

    // Update is called once per frame
    void Update () {
	
	}
}
