using UnityEngine;

/// <summary>
/// Marker sprite shown over a place on the world map.
/// </summary>
public class MetaMarker : MonoBehaviour {
	[SerializeField]
	protected SpriteRenderer sprite;

	public void SetActive(bool active) {
		gameObject.SetActive(active);
	}
}
