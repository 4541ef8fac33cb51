using UnityEngine;

/// <summary>
/// The player's companion: it floats beside the player and follows where the player goes.
/// </summary>
public class Spirit : MonoBehaviour {
	[SerializeField] Vector3 m_Offset = new Vector3(-0.5f, 0.6f, 0f);

	/// <summary>
	/// The fraction of the way to its place that the spirit covers each second.
	/// </summary>
	[SerializeField] float m_FollowRate = 4f;

	void LateUpdate() {
		if(!Game.instance) {
			return;
		}

		Vector3 target = Game.instance.gameData.player.worldmap.position.Value + m_Offset;
		transform.position = Vector3.Lerp(transform.position, target, Mathf.Clamp01(m_FollowRate * Time.deltaTime));
	}
}
