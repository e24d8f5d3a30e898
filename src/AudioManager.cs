/*
 * Records the requested background track, its loop flag and the last sound effect, and writes each
 * request to the log without producing any sound. Volumes are copied from SystemSettingManager on
 * Awake and again whenever the Set methods are called. ColosseumAudio delays an effect through
 * TaskManager and then sends it here.
 */
using UnityEngine;
using CommonLib;

/// <summary>
/// BGM と効果音。音は出さず、今の BGM と最後の効果音を覚えてログに出す ("BGM Home", "SE Touch")。
/// </summary>
public class AudioManager : Singleton<AudioManager>
{
	public enum BGM
	{
		Title,
		Home,
		Quest,
		Quest_Suspense,
		Battle_Normal,
		Battle_Boss,
		Clear,
		Colosseum,
		Gacha,
	}

	public enum SE
	{
		Touch,
		CoinTap,
		Status,
		Arrow,
		Spup,
		Compo_Last,
		Evo,
		Heal,
		Miss,
		Barrier,
		Dash,
		Wall,
		Door,
		Crystal,
		MonsterCapture,
		AttakInEnemy,
		DeadEnemy,
		DeadBoss,
		AttackSword,
		AttackLargeSword,
		AttackDagger,
		AttackSpear,
		AttackAxe,
		MagicDark,
		Gacha_Throw,
		Gacha_Water,
		GachaItem,
		Correct,
		NotCorrect,
	}

	// 鳴っている BGM (止めたら null)
	public BGM? CurrentBgm { get; private set; }
	public bool IsBgmLoop { get; private set; }
	// 最後に鳴らした効果音
	public SE? LastSe { get; private set; }

	public float BgmVolume { get; private set; } = 1f;
	public float SeVolume { get; private set; } = 1f;

	/// <summary>
	/// This hides the base Awake, so base.Awake has to be called explicitly before the volumes are
	/// read.
	/// </summary>
	new void Awake()
	{
		base.Awake();
		SetBgmVolume();
		SetSeVolume();
	}

	public void PlayBgm(BGM _bgm, bool _loop = true)
	{
		CurrentBgm = _bgm;
		IsBgmLoop = _loop;
		Debug.Log("BGM " + _bgm);
	}

	// _is_fade: フェードして止める (音が無いので同じ)
	public void StopBgm(bool _is_fade = true)
	{
		// Logs only when a track was set but clears it either way, so repeated stops log once.
		if (CurrentBgm != null)
		{
			Debug.Log("BGM Stop");
		}
		CurrentBgm = null;
	}

	// _channel: 鳴らすチャンネル (-1 = 空いているもの)
	public void PlaySe(SE _se, int _channel = -1)
	{
		LastSe = _se;
		Debug.Log("SE " + _se);
	}

	public void SetBgmVolume()
	{
		BgmVolume = SystemSettingManager.VolumeBgm;
	}

	public void SetSeVolume()
	{
		SeVolume = SystemSettingManager.VolumeSe;
	}
}

/// <summary>
/// 闘技場の演出用の効果音。_delay 秒 (ゲーム時間) 後に AudioManager で鳴らす。
/// </summary>
public class ColosseumAudio : Singleton<ColosseumAudio>
{
	public void PlaySe(AudioManager.SE _se, int _channel, float _delay)
	{
		TaskManager.WaitAfterExec(_delay, () =>
		{
			AudioManager audio = AudioManager.Instance;
			// Without an AudioManager instance the same log text is written directly, so the log
			// reads the same either way.
			if (audio != null)
			{
				audio.PlaySe(_se, _channel);
			}
			else
			{
				Debug.Log("SE " + _se);
			}
		});
	}
}
