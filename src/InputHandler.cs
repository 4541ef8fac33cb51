using UnityEngine;
using UniRx;

/// <summary>
/// Turns keyboard and controller input into PlayerActions on the game stream, and tells whether a
/// controller is connected. The arrow keys move through menus (UI_SYSTEM_UP / UI_SYSTEM_DOWN,
/// UI_LEFT / UI_RIGHT) and Return picks (UI_SYSTEM_ENTER). The back key is Game's.
/// </summary>
public class InputHandler : MonoBehaviour {
	public enum InputState {
		/// <summary>
		/// No input is turned into actions.
		/// </summary>
		None,
		/// <summary>
		/// Menu input is turned into actions.
		/// </summary>
		Default
	}

	InputState m_State = InputState.Default;
	BoolReactiveProperty m_HasController = new BoolReactiveProperty(false);

	/// <summary>
	/// True while the engine reports a connected joystick; checked every frame.
	/// </summary>
	public BoolReactiveProperty HasController {
		get { return m_HasController; }
	}

	public void SetInputState(InputState state) {
		m_State = state;
	}

	void Awake() {
		m_HasController.Value = IsJoystickConnected();
	}

	void Update() {
		m_HasController.Value = IsJoystickConnected();

		if(m_State == InputState.None) {
			return;
		}

		if(Input.GetKeyDown(KeyCode.UpArrow)) {
			Publish(PlayerAction.ActionType.UI_SYSTEM_UP);
		}
		if(Input.GetKeyDown(KeyCode.DownArrow)) {
			Publish(PlayerAction.ActionType.UI_SYSTEM_DOWN);
		}
		if(Input.GetKeyDown(KeyCode.LeftArrow)) {
			Publish(PlayerAction.ActionType.UI_LEFT);
		}
		if(Input.GetKeyDown(KeyCode.RightArrow)) {
			Publish(PlayerAction.ActionType.UI_RIGHT);
		}
		if(Input.GetKeyDown(KeyCode.Return)) {
			Publish(PlayerAction.ActionType.UI_SYSTEM_ENTER);
		}
	}

	/// <summary>
	/// The engine lists an empty name for a joystick that was unplugged.
	/// </summary>
	static bool IsJoystickConnected() {
		string[] names = Input.GetJoystickNames();
		for(int i = 0; i < names.Length; i++) {
			if(!string.IsNullOrEmpty(names[i])) {
				return true;
			}
		}
		return false;
	}

	static void Publish(PlayerAction.ActionType type) {
		Game.gameStream.Publish(new PlayerAction { type = type });
	}
}
