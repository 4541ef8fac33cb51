using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A dialog with a title, a question and answer buttons. The buttons publish UI_YES / UI_NO, which
/// whoever showed the panel answers; showing and hiding publish CONFIRMATION_WINDOW_OPENED /
/// CLOSED.
/// </summary>
public class ConfirmationPanel : UIPanel {
	public enum Buttons {
		YES_NO
	}

	[SerializeField] TextMeshProUGUI m_Title = null;
	[SerializeField] TextMeshProUGUI m_Confirmation = null;
	[SerializeField] Button m_YesButton = null;
	[SerializeField] Button m_NoButton = null;

	protected override void Awake() {
		base.Awake();

		m_YesButton.OnClickAsObservable().Subscribe(_ => {
			Game.gameStream.Publish(new PlayerAction { type = PlayerAction.ActionType.UI_YES });
		}).AddTo(this);
		m_NoButton.OnClickAsObservable().Subscribe(_ => {
			Game.gameStream.Publish(new PlayerAction { type = PlayerAction.ActionType.UI_NO });
		}).AddTo(this);
	}

	public void SetData(string title, string confirmation, Buttons buttons) {
		m_Title.text = title;
		m_Confirmation.text = confirmation;
	}

	public new void Show() {
		base.Show();
		Game.gameStream.Publish(new SystemEvent { type = SystemEvent.EventType.CONFIRMATION_WINDOW_OPENED });
	}

	public new void Hide() {
		base.Hide();
		Game.gameStream.Publish(new SystemEvent { type = SystemEvent.EventType.CONFIRMATION_WINDOW_CLOSED });
	}
}
