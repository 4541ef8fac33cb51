using UnityEngine;

/// <summary>
/// The player's companion in the world. Game shows and hides its object with the player's; it has
/// no behaviour of its own.
/// </summary>
public class Spirit : MonoBehaviour {
}
