// Stand-in for UnityEngine.Application and Screen (Unity engine): the Android player on a 720x1280 portrait screen, online.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
		public static SystemLanguage systemLanguage => SystemLanguage.Japanese;
		public static int targetFrameRate { get; set; } = -1;
		public static bool isPlaying => true;
		public static string persistentDataPath => EngineHost.SaveDir;
		public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

		// ブラウザは開かず、URL をログに出す
		public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);

		/// <summary>
		/// Here this only logs and sets a flag for the host. In a Unity player, this call ends the
		/// application.
		/// </summary>
		public static void Quit()
		{
			Debug.Log("Application.Quit");
			EngineHost.QuitRequested = true;
		}
	}

	public static class Screen
	{
		public static int width { get; private set; } = 720;
		public static int height { get; private set; } = 1280;
		public static float dpi => 320f;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}
}
