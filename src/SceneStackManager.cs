using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Changes scenes by name from the scene list (Resources/Scenes: name, type, level). A change
/// replaces every scene; a push loads the next scene on top of the ones open. Either way the
/// manager is in transition until the scene is loaded and its objects have started, then it
/// publishes SceneEvent Entered and SystemEvent SCENE_ACTIVATED.
/// </summary>
public class SceneStackManager : MonoBehaviour {
	public class SceneInfo {
		public string name;
		public SceneType type;
		public int level;
	}

	Dictionary<string, SceneInfo> m_Scenes = new Dictionary<string, SceneInfo>();

	public SceneInfo currentScene { get; private set; }

	public bool IsInTransition { get; private set; }

	void Awake() {
		foreach(Dictionary<string, object> row in CSVReader.Read(Resources.Load<TextAsset>("Scenes"))) {
			SceneInfo info = new SceneInfo {
				name = (string)row["name"],
				type = (SceneType)Enum.Parse(typeof(SceneType), (string)row["type"]),
				level = int.Parse((string)row["level"])
			};
			m_Scenes.Add(info.name, info);
		}

		// The manager lives in the system scene, which is open when the game boots.
		currentScene = m_Scenes[GardaroConstants.SystemScene];
	}

	/// <summary>
	/// An unknown id is logged and gives null.
	/// </summary>
	public SceneInfo GetSceneInfo(string id) {
		SceneInfo info;
		if(!m_Scenes.TryGetValue(id, out info)) {
			Debug.LogErrorFormat("SceneStackManager::GetSceneInfo no scene named {0}", id);
		}
		return info;
	}

	/// <summary>
	/// color is the colour of the fade around the change; it is not used.
	/// </summary>
	public void ChangeScene(string name, Color? color = null, Action<float> progress = null) {
		SceneInfo info = GetSceneInfo(name);
		if(info != null) {
			StartCoroutine(Transition(info, LoadSceneMode.Single, progress));
		}
	}

	public void PushScene(string name, Color? color = null, Action<float> progress = null) {
		SceneInfo info = GetSceneInfo(name);
		if(info != null) {
			StartCoroutine(Transition(info, LoadSceneMode.Additive, progress));
		}
	}

	public void LoadSystemScene() {
		ChangeScene(GardaroConstants.SystemScene);
	}

	IEnumerator Transition(SceneInfo info, LoadSceneMode mode, Action<float> progress) {
		IsInTransition = true;

		// Loading runs 0..0.9 and what is above is activation, so progress is reported below 0.9
		// while loading and once as 1 when done.
		AsyncOperation load = SceneManager.LoadSceneAsync(info.name, mode);
		while(!load.isDone) {
			if(progress != null && load.progress < 0.9f) {
				progress(load.progress);
			}
			yield return null;
		}
		if(progress != null) {
			progress(1f);
		}
		currentScene = info;

		// One frame so the new scene's objects run Start and subscribe before it is announced.
		yield return null;

		IsInTransition = false;
		Game.gameStream.Publish(new SceneEvent { type = SceneEvent.EventType.Entered });
		Game.gameStream.Publish(new SystemEvent { type = SystemEvent.EventType.SCENE_ACTIVATED });
	}
}
