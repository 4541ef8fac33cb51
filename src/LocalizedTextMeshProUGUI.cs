using TMPro;

/// <summary>
/// Binds the TextMeshProUGUI on the same GameObject to the string `id` once id is set, so the
/// text follows language changes.
/// </summary>
public class LocalizedTextMeshProUGUI : LocalizableComponent {
	string m_Id;

	public string id {
		get { return m_Id; }
		set {
			m_Id = value;
			OnLanguageChanged();
		}
	}

	public override void OnLanguageChanged() {
		TextMeshProUGUI text = GetComponent<TextMeshProUGUI>();
		text.UnbindText();
		text.BindText(m_Id, FontType.Primary);
	}
}
