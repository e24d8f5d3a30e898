using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Test effect that throws PARTICLE_NUM small cubes upward and lets them fall.
/// </summary>
public class AttackEffect : MonoBehaviour
{
    /// <summary> 1発当たりのパーティクル数 </summary>
    const int PARTICLE_NUM = 10;
    /// <summary> 重力の大きさ </summary>
    const float GRAVITY_SCALE = -2.98f;
    /// <summary> 散らばりの大きさ </summary>
    const float SPREAD_SCALE = 1;
    /// <summary> 初速 </summary>
    const float FIRST_VELOCITY = 3;

    List<ParticleParam> particleList = new List<ParticleParam>();

    /// <summary> パーティクルの情報 </summary>
    public class ParticleParam
    {
        public bool     isEnable;
        public float    gravityCnt;
        public Vector3  dir = Vector3.zero;
        public GameObject obj;

        public ParticleParam()
        {
            isEnable    = true;
            gravityCnt  = FIRST_VELOCITY;
            // The vertical part starts at FIRST_VELOCITY, which is 3. The cosine of a value in
            // [-PI, PI] takes both signs, so the cubes spread to either side of X.
            dir         = new Vector3(Mathf.Cos(Random.Range(-Mathf.PI, +Mathf.PI)), gravityCnt, Mathf.Sin(Random.Range(-1.0f, +1.0f)));
            // The cubes are created at the origin; the effect destroys them when it plays again
            // or is destroyed.
            obj = GameObject.CreatePrimitive(PrimitiveType.Cube);
            obj.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        }
    }

    void Start()
    {
        PlayEffect(PARTICLE_NUM);
    }

    void Update()
    {

        foreach (ParticleParam particle in particleList)
        {
            if (!particle.isEnable)
                continue;

            // The upward speed falls by 2.98 per second and becomes the vertical part of dir.
            particle.gravityCnt += GRAVITY_SCALE * Time.deltaTime;
            particle.dir.y = particle.gravityCnt;

            particle.obj.transform.position += particle.dir * Time.deltaTime;
        }
    }

    void OnDestroy()
    {
        foreach (ParticleParam particle in particleList)
            Destroy(particle.obj);
    }

    private void PlayEffect(int _effect_num = PARTICLE_NUM)
    {
        // The old cubes are destroyed before the list forgets them.
        foreach (ParticleParam particle in particleList)
            Destroy(particle.obj);
        particleList.Clear();

        for (int i = 0; i < _effect_num; i++)
        {
            ParticleParam param = new ParticleParam();

            particleList.Add(param);
        }
    }
}
