using UnityEngine;

/// <summary>
/// A touch on the world moves the player to the touched point, and the point follows the touch
/// while it is held. The point is found through the world camera, on the player's plane.
/// </summary>
public class MoveTouchLayer : TouchLayer {
	CameraController m_CameraController;
	Player m_Player;

	public MoveTouchLayer(CameraController cameraController, Player player) {
		m_CameraController = cameraController;
		m_Player = player;
	}

	public override bool TouchBegan(Vector3 screenPosition) {
		// The first touch untargets any enemy and shows the move marker.
		m_Player.MoveTowards(ToWorldPoint(screenPosition), true, true);
		m_Player.ShowMoveMarker(true);
		return true;
	}

	public override void TouchMoved(Vector3 screenPosition) {
		m_Player.MoveTowards(ToWorldPoint(screenPosition), true, true);
	}

	public override void TouchEnded(Vector3 screenPosition) {
		m_Player.MoveTowards(ToWorldPoint(screenPosition), true, true);
	}

	/// <summary>
	/// The world point under the screen point, at the player's depth.
	/// </summary>
	Vector3 ToWorldPoint(Vector3 screenPosition) {
		Camera camera = m_CameraController.worldCamera;
		float playerZ = m_Player.transform.position.z;
		screenPosition.z = playerZ - camera.transform.position.z;
		Vector3 point = camera.ScreenToWorldPoint(screenPosition);
		point.z = playerZ;
		return point;
	}
}
