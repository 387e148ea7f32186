// Stand-in for the Unity engine (core): UnityEngine.SceneManagement. Scenes are the builders the host
// registered (EngineHost.RegisterScene); a load switches at the end of the frame.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0 }

	/// <summary>
	/// Scene exposes no members here, while Unity's Scene offers name, buildIndex, isLoaded and
	/// more.
	/// </summary>
	public struct Scene
	{
		readonly string m_Name;
		internal Scene(string name) { m_Name = name; }
	}

	public static class SceneManager
	{
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
		public static event UnityAction<Scene> sceneUnloaded;

		public static void LoadScene(string sceneName) { EngineHost.RequestScene(sceneName, null); }
		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			var op = new AsyncOperation { m_SceneName = sceneName };
			return EngineHost.RequestScene(sceneName, op) ? op : null;
		}

		internal static void RaiseUnloaded(Scene scene)
		{
			if (sceneUnloaded != null)
				foreach (UnityAction<Scene> h in sceneUnloaded.GetInvocationList()) EngineHost.Safely(() => h(scene));
		}
		internal static void RaiseLoaded(Scene scene)
		{
			if (sceneLoaded != null)
				foreach (UnityAction<Scene, LoadSceneMode> h in sceneLoaded.GetInvocationList()) EngineHost.Safely(() => h(scene, LoadSceneMode.Single));
		}
		internal static void ClearEvents() { sceneLoaded = null; sceneUnloaded = null; }
	}
}
