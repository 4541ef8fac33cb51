using UnityEngine;

/// <summary>
/// Holds the world camera for the parts that map screen points to the world (the touch layers).
/// </summary>
public class CameraController : MonoBehaviour {
	public Camera worldCamera { get; private set; }

	/// <summary>
	/// Takes the game's world camera.
	/// </summary>
	public void Initialize() {
		worldCamera = Game.instance.worldCamera;
	}
}
