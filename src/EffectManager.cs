using UnityEngine;

/// <summary>
/// Looks after the visual effects played in the world (VFXSystem).
/// </summary>
public class EffectManager : MonoBehaviour {
	/// <summary>
	/// Removes every effect still playing.
	/// </summary>
	public void Reset() {
		VFXSystem.current.Reset();
	}
}
