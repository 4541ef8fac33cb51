using UnityEngine;

/// <summary>
/// Keeps which world is loaded (gameData.world) and moves the game into other scenes from it.
/// </summary>
public class WorldMapManager_v2 : MonoBehaviour {
	/// <summary>
	/// Changes to the named scene through a fade to black; it becomes the current world.
	/// </summary>
	public void EnterSubscene(string sceneName) {
		Game.instance.gameData.world.currentWorldId = sceneName;
		Game.instance.sceneManager.ChangeScene(sceneName, Color.black);
	}

	/// <summary>
	/// No world is current and no chest triggers are kept, as in a fresh game.
	/// </summary>
	public void Reset() {
		Game.instance.gameData.world.currentWorldId = null;
		Game.instance.gameData.world.chestTriggers.Clear();
	}
}
