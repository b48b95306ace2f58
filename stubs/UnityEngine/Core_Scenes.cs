// Stand-in for UnityEngine.SceneManagement (scenes are built by the builders registered with EngineLoop.RegisterScene).
namespace UnityEngine.SceneManagement {
	public struct Scene {
		internal Scene(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
		public string name { get; }
		public int buildIndex { get; }
		/// <summary>
		/// Any named scene counts as loaded here, while Unity reports whether it really is loaded.
		/// </summary>
		public bool isLoaded => name != null;
		public bool IsValid() => !string.IsNullOrEmpty(name);
	}

	public static class SceneManager {
		public static Scene GetActiveScene() => EngineLoop.active;
		public static int sceneCountInBuildSettings => EngineLoop.SceneCount;
		public static void LoadScene(string sceneName) => EngineLoop.LoadScene(sceneName);
		public static void LoadScene(int sceneBuildIndex) => EngineLoop.LoadScene(sceneBuildIndex);
		public static AsyncOperation LoadSceneAsync(string sceneName) => EngineLoop.LoadSceneAsync(sceneName);
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => EngineLoop.LoadSceneAsync(sceneBuildIndex);
	}
}
