// Stand-in for UnityEngine.SceneManagement.SceneManager (engine): scene loading without content.
// A load completes in a later frame, as in the engine: LoadSceneAsync reports progress
// rising over three frames to 0.9, then loads (progress 1, isDone). A Single load destroys every object not marked
// DontDestroyOnLoad; both modes raise sceneLoaded.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		const int k_LoadFrames = 3;

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			var operation = new AsyncOperation();
			Schedule(sceneName, mode, operation, k_LoadFrames + 1);
			return operation;
		}

		// Stepped once per frame by the frame loop; the last step loads the scene (held at 0.9 while
		// allowSceneActivation is false). Host.Reset drops a pending load.
		static void Schedule(string sceneName, LoadSceneMode mode, AsyncOperation operation, int frames)
		{
			int frame = 0, start = Time.frameCount;
			operation.step = () => {
				if (Time.frameCount == start)
					return false;
				if (++frame < frames || !operation.allowSceneActivation)
				{
					operation.progress = 0.9f * Mathf.Min(frame, frames - 1) / (frames - 1);
					return false;
				}
				Load(sceneName, mode);
				return true;
			};
		}

		static void Load(string sceneName, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
				GameObject.DestroySceneObjects();
			sceneLoaded?.Invoke(new Scene(sceneName), mode);
		}
	}
}
