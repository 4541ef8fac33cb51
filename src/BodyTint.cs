using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Tints a body's sprites: Pulse fades their colour to a tint and back, over and over, until
/// StopPulse. The sprites' material treats the colour as a tint over the sprite, black being none.
/// </summary>
public class BodyTint
{
	readonly SpriteRenderer[] m_Renderers;

	// The colours the sprites had when this was made, which Reset puts back.
	readonly Color[] m_StartColors;

	// The colours the sprites had when the running pulse began, which StopPulse puts back.
	readonly Color[] m_PulseFromColors;

	readonly List<Tween> m_Tweens = new List<Tween>();
	TintType m_PulseType;

	public BodyTint(ref SpriteRenderer[] renderers) {
		m_Renderers = renderers;
		m_StartColors = new Color[renderers.Length];
		m_PulseFromColors = new Color[renderers.Length];
		for (int i = 0; i < renderers.Length; i++) {
			m_StartColors[i] = renderers[i].color;
		}
	}

	/// <summary>
	/// True while a pulse runs; a killed tween (DOTween.KillAll) ends it too.
	/// </summary>
	bool IsPulsing {
		get { return m_Tweens.Count > 0 && m_Tweens[0].IsActive(); }
	}

	/// <summary>
	/// Starts pulsing to the type's tint, each half of the pulse taking duration seconds. A pulse of
	/// the same type that is already running goes on undisturbed.
	/// </summary>
	public void Pulse(TintType type, float duration) {
		if (IsPulsing && m_PulseType == type) {
			return;
		}
		StopPulse();

		m_PulseType = type;
		Color tint = GetTint(type);
		for (int i = 0; i < m_Renderers.Length; i++) {
			SpriteRenderer renderer = m_Renderers[i];
			m_PulseFromColors[i] = renderer.color;
			// The sprite's own alpha is kept; only the tint colour pulses.
			Color to = tint;
			to.a = renderer.color.a;
			m_Tweens.Add(renderer.DOColor(to, duration).SetLoops(-1, LoopType.Yoyo));
		}
	}

	/// <summary>
	/// Ends the pulse and puts back the colours from before it.
	/// </summary>
	public void StopPulse() {
		if (m_Tweens.Count == 0) {
			return;
		}
		for (int i = 0; i < m_Tweens.Count; i++) {
			m_Tweens[i].Kill();
		}
		m_Tweens.Clear();
		SetColors(m_PulseFromColors);
	}

	/// <summary>
	/// Ends any pulse and puts back the colours the sprites had at the start.
	/// </summary>
	public void Reset() {
		for (int i = 0; i < m_Tweens.Count; i++) {
			m_Tweens[i].Kill();
		}
		m_Tweens.Clear();
		SetColors(m_StartColors);
	}

	void SetColors(Color[] colors) {
		for (int i = 0; i < m_Renderers.Length; i++) {
			if (m_Renderers[i]) {
				m_Renderers[i].color = colors[i];
			}
		}
	}

	static Color GetTint(TintType type) {
		// LowHealth is the only type.
		return Game.instance.staticGameData.values.tints.lowHealthTint;
	}
}
