/*
 * Plays an attack sound for a character kind and briefly shows that kind's effect object. Process
 * stores the kind in Chara and dispatches to one of six public methods, and each starts a
 * coroutine. The coroutine plays a sound effect, waits the same delay it passed as the last PlaySe
 * argument, activates Effect[(int)Chara], waits again, then deactivates it. Chara is read again
 * after each wait, so a new Process call while an animation runs changes which element that
 * coroutine switches off.
 */
using UnityEngine;
using System.Collections;

public class ColosseumAnimeEffect : MonoBehaviour
{
    /// <summary>
    /// Last kind passed to Process; the public per-kind methods can also be called directly and
    /// then index Effect with whatever value is stored here.
    /// </summary>
    ColosseumPlayerAnime.CharaKind Chara;

    [SerializeField]
    private GameObject[] Effect;

    public void Process( ColosseumPlayerAnime.CharaKind _chara )
    {
        Chara = _chara;
        // A kind with no case here starts nothing.
        switch ( Chara )
        {
            case ColosseumPlayerAnime.CharaKind.SwordsMan:
                SwordsMan();
                break;
            case ColosseumPlayerAnime.CharaKind.Lancer:
                Lancer();
                break;
            case ColosseumPlayerAnime.CharaKind.Dwarf:
                Dwarf();
                break;
            case ColosseumPlayerAnime.CharaKind.Elf:
                Elf();
                break;
            case ColosseumPlayerAnime.CharaKind.Therianthrope:
                Therianthrope();
                break;
            case ColosseumPlayerAnime.CharaKind.Ghost:
                Ghost();
                break;
        }
    }

    public void SwordsMan()
    {
        StartCoroutine( _SwordsMan() );
    }

    IEnumerator _SwordsMan()
    {
        CommonLib.Singleton<ColosseumAudio>.Instance.PlaySe( AudioManager.SE.AttackSword, -1, 0.3f );
        // Waiting the same 0.3 s passed to PlaySe lines the effect up with the sound.
        yield return new WaitForSeconds( 0.3f );
        Effect[(int)Chara].SetActive( true );
        yield return new WaitForSeconds( 1.5f );
        Effect[(int)Chara].SetActive( false );
    }

    public void Lancer()
    {
        StartCoroutine(_Lancer() );
    }

    IEnumerator _Lancer()
    {
        CommonLib.Singleton<ColosseumAudio>.Instance.PlaySe( AudioManager.SE.AttackSpear, -1, 0.35f );
        yield return new WaitForSeconds( 0.35f );
        Effect[(int)Chara].SetActive( true );
        yield return new WaitForSeconds( 1.5f );
        Effect[(int)Chara].SetActive( false );
    }

    public void Dwarf()
    {
        StartCoroutine( _Dwarf() );
    }

    IEnumerator _Dwarf()
    {
        CommonLib.Singleton<ColosseumAudio>.Instance.PlaySe( AudioManager.SE.AttackAxe, -1, 0.3f );
        yield return new WaitForSeconds( 0.3f );
        Effect[(int)Chara].SetActive( true );
        yield return new WaitForSeconds( 1.5f );
        Effect[(int)Chara].SetActive( false );
    }

    public void Elf()
    {
        StartCoroutine( _Elf() );
    }

    IEnumerator _Elf()
    {
        CommonLib.Singleton<ColosseumAudio>.Instance.PlaySe( AudioManager.SE.AttackDagger, -1, 0.3f );
        yield return new WaitForSeconds( 0.3f );
        Effect[(int)Chara].SetActive( true );
        // Elf is the only kind whose effect stays visible for 1.0 s instead of 1.5 s.
        yield return new WaitForSeconds( 1.0f );
        Effect[(int)Chara].SetActive( false );
    }

    public void Therianthrope()
    {
        StartCoroutine( _Therianthrope() );
    }

    IEnumerator _Therianthrope()
    {
        CommonLib.Singleton<ColosseumAudio>.Instance.PlaySe( AudioManager.SE.AttackLargeSword, -1, 0.28f );
        yield return new WaitForSeconds( 0.28f );
        Effect[(int)Chara].SetActive( true );
        yield return new WaitForSeconds( 1.5f );
        Effect[(int)Chara].SetActive( false );
    }
    public void Ghost()
    {
        StartCoroutine( _Ghost() );
    }

    IEnumerator _Ghost()
    {
        CommonLib.Singleton<ColosseumAudio>.Instance.PlaySe( AudioManager.SE.MagicDark, -1, 0.28f );
        yield return new WaitForSeconds( 0.28f );
        Effect[(int)Chara].SetActive( true );
        yield return new WaitForSeconds( 1.5f );
        Effect[(int)Chara].SetActive( false );
    }
}
