using UnityEngine;

/// <summary>
/// Base of the world objects the player can act on (chests, altars, towns, caves, catnap spots,
/// messages); the world button reads the kind to pick its sprite, text and sound.
/// </summary>
public class GameTrigger : MonoBehaviour {
}
