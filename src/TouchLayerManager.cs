using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reads touches (the mouse's left button here) while enabled and hands each to the first of its
/// layers that takes it. gameData.system.IsTouchDown is true while a taken touch is down.
/// </summary>
public class TouchLayerManager : MonoBehaviour {
	List<TouchLayer> m_Layers = new List<TouchLayer>();

	// The layer that took the touch in progress, null when none.
	TouchLayer m_ActiveLayer;

	bool m_IsInitialized;

	/// <summary>
	/// Layers added first get touches first.
	/// </summary>
	public void AddLayer(TouchLayer layer) {
		m_Layers.Add(layer);
	}

	/// <summary>
	/// Starts reading touches.
	/// </summary>
	public void Initialize() {
		m_ActiveLayer = null;
		m_IsInitialized = true;
	}

	/// <summary>
	/// Drops the touch in progress: its layer hears no more of it, even if the button is still down.
	/// A new press starts the next touch.
	/// </summary>
	public void Reset() {
		m_ActiveLayer = null;
		SetTouchDown(false);
	}

	void Update() {
		if(!m_IsInitialized) {
			return;
		}

		Vector3 position = Input.mousePosition;
		if(Input.GetMouseButtonDown(0)) {
			Reset();
			for(int i = 0; i < m_Layers.Count; i++) {
				if(m_Layers[i].TouchBegan(position)) {
					m_ActiveLayer = m_Layers[i];
					SetTouchDown(true);
					break;
				}
			}
		}
		else if(m_ActiveLayer != null) {
			if(Input.GetMouseButton(0)) {
				m_ActiveLayer.TouchMoved(position);
			}
			else {
				TouchLayer layer = m_ActiveLayer;
				m_ActiveLayer = null;
				SetTouchDown(false);
				layer.TouchEnded(position);
			}
		}
	}

	void OnDisable() {
		Reset();
	}

	static void SetTouchDown(bool down) {
		if(Game.instance) {
			Game.instance.gameData.system.IsTouchDown = down;
		}
	}
}
