// Stand-in for the AdMob plugin (Stan's Assets: SingletonStan<T>, AndroidAdMobController, GoogleMobileAdBanner,
// GADBannerSize, AndroidSocialGate): no ad is ever loaded or shown; banners keep only the visible flag the game asks for.
using System.Collections.Generic;
using UnityEngine;

// シーンに一つだけ置かれるコンポーネント。無ければ作る
public abstract class SingletonStan<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T _instance;

	public static T instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<T>();
				if (_instance == null)
				{
					GameObject go = new GameObject(typeof(T).Name);
					DontDestroyOnLoad(go);
					_instance = go.AddComponent<T>();
				}
			}
			return _instance;
		}
	}
}

public enum GADBannerSize
{
	BANNER,
	MEDIUM_RECTANGLE,
}

public class AndroidAdMobController : SingletonStan<AndroidAdMobController>
{
	public readonly List<GoogleMobileAdBanner> banners = new List<GoogleMobileAdBanner>();
	private int nextId = 1;

	public void Init(string adUnitId) { }

	public void TagForChildDirectedTreatment(bool tag) { }

	public void SetInterstisialsUnitID(string adUnitId) { }

	// 広告は読み込まれないので、表示の要求は何も出さない
	public void StartInterstitialAd() { }

	public void ShowInterstitialAd() { }

	/// <summary>
	/// Anchor and position are ignored in this stub, whereas the plugin places the banner by them.
	/// </summary>
	public GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size)
	{
		return AddBanner(size);
	}

	public GoogleMobileAdBanner CreateAdBanner(int x, int y, GADBannerSize size)
	{
		return AddBanner(size);
	}

	public void DestroyBanner(int id)
	{
		banners.RemoveAll(b => b.id == id);
	}

	private GoogleMobileAdBanner AddBanner(GADBannerSize size)
	{
		GoogleMobileAdBanner banner = new GoogleMobileAdBanner(nextId++, size);
		banners.Add(banner);
		return banner;
	}
}

public class GoogleMobileAdBanner
{
	public readonly int id;
	public readonly GADBannerSize size;
	public bool ShowOnLoad = true;

	// ゲームが表示を求めているか（広告そのものは届かない）
	public bool IsVisible { get; private set; }

	public GoogleMobileAdBanner(int id, GADBannerSize size)
	{
		this.id = id;
		this.size = size;
	}

	public void Show() { IsVisible = true; }

	public void Hide() { IsVisible = false; }

	public void Refresh() { }
}

public static class AndroidSocialGate
{
	// 端末では共有メニューが開く
	public static void StartShareIntent(string caption, string message, string subject)
	{
		Debug.Log("[share] " + caption + ": " + message);
	}
}
