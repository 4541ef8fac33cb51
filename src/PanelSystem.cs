using System.Collections.Generic;
using System.Linq;
using CatQuest.EventSystem;
using UniRx;
using UnityEngine;

/// <summary>
/// Shows message blocks in its MessagePanel one at a time, advancing on UI_NEXT. A block asked for
/// while another is shown or hiding waits for it to close. NPC portraits are parented to this
/// transform.
/// </summary>
public class PanelSystem : MonoBehaviour {
	[SerializeField]
	private MessagePanel m_MessagePanel;

	private readonly Queue<MessageBlock> m_Pending = new Queue<MessageBlock>();
	private bool m_IsOpen;
	private bool m_IsHiding;

	/// <summary>
	/// Panels open now; kept in the system data so that anything can see whether one is up.
	/// </summary>
	public int StackCount {
		get { return Game.instance.gameData.system.PanelSystemStack; }
		private set { Game.instance.gameData.system.PanelSystemStack = value; }
	}

	void Start() {
		var stream = Game.gameStream;

		stream.EventsOfType<MessageEvent>()
			.Where(e => e.type == MessageEvent.EventType.SHOW_MESSAGE)
			.Subscribe(e => {
				ShowMessage(new MessageBlock { lines = e.block.lines.Select(l => l.ToString()).ToArray() });
			}).AddTo(this);

		stream.EventsOfType<QuestEvent>()
			.Where(e => e.type == QuestEvent.EventType.SHOW_MESSAGE)
			.Subscribe(e => {
				ShowMessage(new MessageBlock { lines = e.messages });
			}).AddTo(this);

		stream.EventsOfType<PlayerAction>()
			.Where(a => a.type == PlayerAction.ActionType.UI_NEXT)
			.Subscribe(a => {
				Next();
			}).AddTo(this);
	}

	private void ShowMessage(MessageBlock block) {
		if (m_IsOpen || m_IsHiding) {
			m_Pending.Enqueue(block);
			return;
		}

		m_IsOpen = true;
		++StackCount;
		Game.gameStream.Publish(new SystemEvent { type = SystemEvent.EventType.MODAL_WINDOW_OPENED });

		m_MessagePanel.SetData(block);
		m_MessagePanel.Show();
	}

	/// <summary>
	/// Completes or advances the shown line; once the last line is done, closes the panel.
	/// </summary>
	private void Next() {
		if (!m_IsOpen) {
			return;
		}

		if (m_MessagePanel.HasEnded()) {
			Hide();
		}
		else {
			m_MessagePanel.Next();
		}
	}

	private void Hide() {
		// Closed at once, so further taps during the hide animation do nothing.
		m_IsOpen = false;
		m_IsHiding = true;
		m_MessagePanel.Hide(() => {
			m_IsHiding = false;
			--StackCount;
			Game.gameStream.Publish(new SystemEvent { type = SystemEvent.EventType.MODAL_WINDOW_CLOSED });
			Game.gameStream.Publish(new PanelSystemEvent { type = PanelSystemEvent.EventType.HIDDEN });

			if (m_Pending.Count > 0) {
				ShowMessage(m_Pending.Dequeue());
			}
		});
	}
}
