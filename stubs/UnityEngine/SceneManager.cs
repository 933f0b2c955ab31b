// Stand-in for the Unity engine's scene management: a scene here is a name; the game's own code makes its objects on sceneLoaded.
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single = 0
	}

	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		private static Scene activeScene;

		public static event System.Action<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene()
		{
			return activeScene;
		}

		/// <summary>Loads at the end of the frame: ends the objects not kept on load, then raises sceneLoaded.</summary>
		public static void LoadScene(string sceneName)
		{
			Player.PendingScene = sceneName;
		}

		internal static void Load(string sceneName)
		{
			foreach (GameObject go in GameObject.Live().Where(go => go.transform.parent == null).ToList().Where(go => !go.destroyed && !go.keptOnLoad))
			{
				Object.DestroyImmediate(go);
			}
			activeScene = new Scene { name = sceneName };
			if (sceneLoaded != null)
			{
				sceneLoaded(activeScene, LoadSceneMode.Single);
			}
		}

		internal static void Reset()
		{
			activeScene = new Scene { name = string.Empty };
			sceneLoaded = null;
		}
	}
}
