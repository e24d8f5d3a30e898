// Stand-in for the AdColony SDK (class AdColony): no video is ever available; a video asked to play reports that
// it did not play through OnV4VCResult(false, ...).
using System;

public static class AdColony
{
	public static Action<bool, string> OnAdAvailabilityChange;
	public static Action<bool, string, int> OnV4VCResult;

	// 設定だけ。可用性の通知は来ない
	public static void Configure(string appVersion, string appId, params string[] zoneIds) { }

	public static bool IsVideoAvailable(string zoneId)
	{
		return false;
	}

	public static void ShowV4VC(bool popupResult, string zoneId)
	{
		if (OnV4VCResult != null)
		{
			OnV4VCResult(false, string.Empty, 0);
		}
	}
}
