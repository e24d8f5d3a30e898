/*
 * Repeats a pulse on a sprite: every LOOP_TIME seconds it resets the scale to 1.44 and alpha to
 * full, then eases out to a scale of (1.9, 2.5) and zero alpha.
 */
using UnityEngine;

public class TweenLooper : MonoBehaviour {
    public UISprite sp_target;

    public float LOOP_TIME;
    float time;

    void Init()
    {
        sp_target.transform.SetLocalScale(new Vector3(1.44f, 1.44f, 0));
        sp_target.alpha = 1.0f;
        TweenScale ts = TweenScale.Begin(sp_target.gameObject, LOOP_TIME, new Vector3(1.9f, 2.5f, 0));
        ts.ignoreTimeScale = false;
        ts.method = UITweener.Method.EaseOut;

        TweenAlpha ta = TweenAlpha.Begin(sp_target.gameObject, LOOP_TIME, 0);
        ta.ignoreTimeScale = false;
        ta.method = UITweener.Method.EaseOut;

        time = LOOP_TIME;
    }

	void Start () {
        Init();
	}
	
	void Update () {
        time -= Time.deltaTime;
        // A LOOP_TIME of zero or less restarts the tweens every frame.
        if(time <= 0)
        {
            Init();
        }
	}
}
