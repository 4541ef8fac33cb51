using System.Collections;
using UnityEngine;

/// <summary>
/// Moves and fades a fighter of the core-loop demo: every sprite under it fades together, and an
/// attack lunges by m_AttackOffset and back.
/// </summary>
public class CharController : MonoBehaviour {
	[SerializeField] private Vector3 m_AttackOffset = new Vector3(0.2f, 0f, 0f);
	[SerializeField] private float m_AttackTime = 0.3f;
	[SerializeField] private float m_FadeTime = 0.5f;

	public void SetColorAlpha(float alpha) {
		foreach (var spriteRenderer in GetComponentsInChildren<SpriteRenderer>(true)) {
			spriteRenderer.SetAlpha(alpha);
		}
	}

	public IEnumerator FadeInCoroutine() {
		return FadeCoroutine(0f, 1f);
	}

	public IEnumerator FadeOutCoroutine() {
		return FadeCoroutine(1f, 0f);
	}

	/// <summary>
	/// Out to the offset in the first half of the attack time, back in the second half.
	/// </summary>
	public IEnumerator AttackCoroutine() {
		var start = transform.localPosition;
		var half = m_AttackTime * 0.5f;
		for (var elapsed = 0f; elapsed < m_AttackTime; elapsed += Time.deltaTime) {
			var t = elapsed < half ? elapsed / half : (m_AttackTime - elapsed) / half;
			transform.localPosition = start + m_AttackOffset * t;
			yield return null;
		}

		transform.localPosition = start;
	}

	private IEnumerator FadeCoroutine(float from, float to) {
		for (var elapsed = 0f; elapsed < m_FadeTime; elapsed += Time.deltaTime) {
			SetColorAlpha(Mathf.Lerp(from, to, elapsed / m_FadeTime));
			yield return null;
		}

		SetColorAlpha(to);
	}
}
