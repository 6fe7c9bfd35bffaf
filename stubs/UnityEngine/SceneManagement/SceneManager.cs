// Stand-in for the Unity engine's SceneManager: loads the scenes the host registered, at the end of the frame.
namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static Scene GetActiveScene() { return new Scene(Runtime.ActiveScene); }

		public static void LoadScene(string sceneName)
		{
			int index = IndexOf(sceneName);
			if (index >= 0) Runtime.RequestLoad(index);
		}

		public static void LoadScene(int sceneBuildIndex)
		{
			if (sceneBuildIndex < 0 || sceneBuildIndex >= Runtime.SceneCount)
			{
				Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings");
				return;
			}
			Runtime.RequestLoad(sceneBuildIndex);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			int index = IndexOf(sceneName);
			if (index < 0) return null;
			return Runtime.RequestLoadAsync(index);
		}

		static int IndexOf(string sceneName)
		{
			int index = Runtime.SceneIndex(sceneName);
			if (index < 0) Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
			return index;
		}
	}
}
