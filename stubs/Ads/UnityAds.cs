// Stand-in for Unity Ads, old API (UnityEngine.Advertisements: Advertisement, ShowOptions, ShowResult): no ad is
// ever ready; Show() reports ShowResult.Failed to the result callback.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished,
	}

	public class ShowOptions
	{
		public bool pause;
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static bool isSupported
		{
			get { return true; }
		}

		// 広告サーバーには届かないので初期化は終わらない
		public static bool isInitialized
		{
			get { return false; }
		}

		public static bool allowPrecache { get; set; }

		public static void Initialize(string appId, bool testMode = false) { }

		public static bool isReady()
		{
			return false;
		}

		public static void Show(string zoneId = null, ShowOptions options = null)
		{
			if (options != null && options.resultCallback != null)
			{
				options.resultCallback(ShowResult.Failed);
			}
		}
	}
}
