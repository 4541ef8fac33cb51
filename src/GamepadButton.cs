using UnityEngine;

/// <summary>
/// A hint showing which controller button does an action; its owner shows and hides its object.
/// </summary>
public class GamepadButton : MonoBehaviour
{
}
