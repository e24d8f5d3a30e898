/*
 * Reports the screen size straight from Unity's Screen with a fixed scale of 1, and prefixes asset
 * paths with the Android asset file URL.
 */
using UnityEngine;

public class UniWebViewHelper {

  public static int screenHeight {
    get {
      return Screen.height;
    }
  }

  public static int screenWidth {
    get {
      return Screen.width;
    }
  }

  public static int screenScale {
    get { return 1; }
  }

  public static string streamingAssetURLForPath(string path) {
    return "file:///android_asset/" + path;
  }
}
