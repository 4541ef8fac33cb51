using UnityEngine;

/// <summary>
/// Holds the world camera for the parts that map screen points to the world (the touch layers).
/// </summary>
public class CameraController : MonoBehaviour {
	[SerializeField] Camera m_Camera = null;

	public Camera worldCamera {
		get { return m_Camera; }
	}

	/// <summary>
	/// Takes the game's world camera unless one was set in the scene.
	/// </summary>
	public void Initialize() {
		if(!m_Camera) {
			m_Camera = Game.instance.worldCamera;
		}
	}
}
