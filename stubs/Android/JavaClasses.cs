// Stand-in for the Java classes the game reaches through AndroidJavaClass: the uniclipboard plugin and the Android display metrics; unknown classes log and return nothing.
namespace UnityEngine
{
	internal static class JavaClasses
	{
		// jp.ne.donuts.uniclipboard.Clipboard が持つ文字
		static string s_Clipboard = "";

		internal static object Call(AndroidJavaObject self, string method, object[] args) => Call(self, self.className, method, args);

		internal static object Call(AndroidJavaObject self, string className, string method, object[] args)
		{
			switch (className + "." + method)
			{
			case "jp.ne.donuts.uniclipboard.Clipboard.setText":
				// The text lives only in this process here, whereas the plugin writes the device
				// clipboard.
				s_Clipboard = args.Length > 0 ? args[0] as string ?? "" : "";
				return null;
			case "jp.ne.donuts.uniclipboard.Clipboard.getText":
				return s_Clipboard;
			case "android.app.Activity.getWindowManager":
				return new AndroidJavaObject("android.view.WindowManager");
			case "android.view.WindowManager.getDefaultDisplay":
				return new AndroidJavaObject("android.view.Display");
			case "android.view.Display.getMetrics":
				FillMetrics((AndroidJavaObject)args[0]);
				return null;
			}
			Debug.Log("AndroidJavaObject: no stand-in for " + className + "." + method);
			return null;
		}

		internal static object GetStatic(string className, string field)
		{
			if (className == "com.unity3d.player.UnityPlayer" && field == "currentActivity")
			{
				return new AndroidJavaObject("android.app.Activity");
			}
			Debug.Log("AndroidJavaClass: no stand-in for " + className + "." + field);
			return null;
		}

		// 画面の大きさと dpi から（dpi 320 なら density 2）
		static void FillMetrics(AndroidJavaObject metrics)
		{
			metrics.fields["widthPixels"] = Screen.width;
			metrics.fields["heightPixels"] = Screen.height;
			metrics.fields["densityDpi"] = (int)Screen.dpi;
			metrics.fields["density"] = Screen.dpi / 160f;
			// Android scales this by the user's font size; here it always equals density.
			metrics.fields["scaledDensity"] = Screen.dpi / 160f;
			metrics.fields["xdpi"] = Screen.dpi;
			metrics.fields["ydpi"] = Screen.dpi;
		}
	}
}
