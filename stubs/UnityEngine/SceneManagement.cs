// Stand-in for UnityEngine.SceneManagement (Unity engine): scenes are builders registered with EngineHost.RegisterScene.
namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		internal Scene(string name, int buildIndex)
		{
			this.name = name;
			this.buildIndex = buildIndex;
		}

		public string name { get; }
		public int buildIndex { get; }
		/// <summary>
		/// True for any scene with a name, whereas Unity reports whether its loading has finished.
		/// </summary>
		public bool isLoaded => name != null;
		public bool IsValid() => name != null;
	}

	public static class SceneManager
	{
		internal static Scene active;

		public static Scene GetActiveScene() => active;

		// DontDestroyOnLoad でないものを消して、そのシーンを組み立てる（フレームの中ならフレームの終わりに）
		public static void LoadScene(string sceneName) => EngineHost.LoadScene(sceneName);
		public static void LoadScene(int sceneBuildIndex) => EngineHost.LoadScene(EngineHost.SceneName(sceneBuildIndex));
	}
}
