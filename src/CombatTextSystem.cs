using System.Collections.Generic;
using UnityEngine;
using UniRx;
using DG.Tweening;
using TMPro;

/// <summary>
/// Shows a number over the target of each resolved attack (CombatEvent ATTACK_RESOLVED): the
/// health and defence it lost. Each text rises and fades, then goes away; Reset clears them all.
/// </summary>
public class CombatTextSystem : MonoBehaviour {
	static CombatTextSystem s_Current = null;

	[SerializeField] float m_Duration = 0.8f;
	[SerializeField] float m_RiseHeight = 0.5f;
	[SerializeField] float m_FontSize = 4f;

	List<TextMeshPro> m_Texts = new List<TextMeshPro>();

	/// <summary>
	/// The system in the scene, or a new one kept across scenes when there is none.
	/// </summary>
	public static CombatTextSystem current {
		get {
			if(!s_Current) {
				GameObject obj = new GameObject("CombatTextSystem");
				obj.AddComponent<CombatTextSystem>();
				DontDestroyOnLoad(obj);
			}
			return s_Current;
		}
	}

	void Awake() {
		s_Current = this;

		Game.gameStream.EventsOfType<CombatEvent>()
			.Where(e => e.type == CombatEvent.EventType.ATTACK_RESOLVED)
			.Subscribe(e => Show(e))
			.AddTo(this);
	}

	void OnDestroy() {
		if(s_Current == this) {
			s_Current = null;
		}
	}

	/// <summary>
	/// Removes every text still showing.
	/// </summary>
	public void Reset() {
		for(int i = 0; i < m_Texts.Count; i++) {
			TextMeshPro text = m_Texts[i];
			if(text) {
				text.DOKill();
				text.transform.DOKill();
				Destroy(text.gameObject);
			}
		}
		m_Texts.Clear();
	}

	void Show(CombatEvent e) {
		m_Texts.RemoveAll(t => !t);

		// Losses are negative in the summary and shown as a positive amount.
		int amount = -(e.summary.target.health + e.summary.target.defence);

		GameObject obj = new GameObject("CombatText");
		obj.transform.SetParent(transform, false);
		// An event naming no target shows its text at the system itself.
		obj.transform.position = e.target != null ? e.target.GetPosition() : transform.position;

		TextMeshPro text = obj.AddComponent<TextMeshPro>();
		text.text = amount.ToString();
		text.fontSize = m_FontSize;
		text.alignment = TextAlignmentOptions.Center;
		m_Texts.Add(text);

		obj.transform.DOLocalMoveY(obj.transform.localPosition.y + m_RiseHeight, m_Duration).SetEase(Ease.OutQuad);
		text.DOFade(0f, m_Duration).SetEase(Ease.InCubic);
		Destroy(obj, m_Duration);
	}
}
