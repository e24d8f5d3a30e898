/*
 * Inspector flags spawn test effects: attack loads a normal-attack prefab by weapon, grade and
 * attribute, skillattack spawns the DeathBlows entry for deathblow, and nextattack advances
 * deathblow and spawns that entry. Each flag is cleared after one spawn, so ticking it in the
 * inspector fires once.
 */
using UnityEngine;

public class EffectTester : MonoBehaviour
{
    public Vector3 respawnPosition;

    public enum Weapon
    {
        Sword,
        LargeSword,
        Axe,
        Spear,
        Dagger,
        Magic
    }

    public enum Grade
    {
        N,
        R,
        HR,
        SR
    }

    public enum Attribute
    {
        fire,
        water,
        wind,
        dark,
        light
    }

    public bool attack = false;
    public Weapon weapon;
    public Grade grade;
    public Attribute attribute;

    public enum DeathBlow
    {
        ダーインスレイブ,
        ファルシオン,
        ダマスカスソード,
        村雨,
        ルーンソード,
        正宗,
        グレートソード,
        ラグナロク,
        妖刀村正,
        エクスカリバー,
        ポイズンダガー,
        マインゴーシュ,
        ホーリーダガー,
        アゾット剣,
        エンシェントダガー,
        ハルバード,
        ロンギヌス,
        ゲイボルグ,
        ホーリーランス,
        ブリューナク,
        バトルアクス,
        ギガントアクス,
        エンシェントアクス,
        クレセントアクス,
        グレートアクス,
        賢者の杖,
        封印の杖,
        魔人の杖,
        アスクレピオスの杖
    }

    public DeathBlow deathblow;
    public bool skillattack = false;
    public bool nextattack = false;

    /// <summary>
    /// Indexed by the ordinal of DeathBlow, so the order of the entries must match the enum's
    /// order.
    /// </summary>
    public GameObject[] DeathBlows = new GameObject[10];

	void Start () {
		
	}

    void Update()
    {

        if (attack == true)
        {
            // The path is built from the enum names, so Sword, SR and fire give
            // Effect/WeaponEffect/NormalAttack/Sword/Sword_SR_Attack_fire.
            Instantiate(Resources.Load("Effect/WeaponEffect/NormalAttack/"+weapon+"/"+weapon+"_"+grade+"_Attack_"+attribute), respawnPosition, Quaternion.identity);
            attack = false;
        }

        if (skillattack == true)
        {
            int deathblownumber = (int)deathblow;
            // Special attacks always appear at this fixed world position with no rotation, not at
            // respawnPosition.
            Instantiate(DeathBlows[deathblownumber],new Vector3(0,4.92f,11.82f), Quaternion.identity);
            skillattack = false;
        }
        

        if (nextattack == true)
        {
            // Moves to the next special attack and spawns it, wrapping to the first after the
            // last one the array holds.
            deathblow = (DeathBlow)(((int)deathblow + 1) % DeathBlows.Length);
            int deathblownumber = (int)deathblow;
            Instantiate(DeathBlows[deathblownumber],new Vector3(0,4.92f,11.82f), Quaternion.identity);
            nextattack = false;
        }
    }
}
