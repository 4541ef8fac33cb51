using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A flag button: a click on its Button raises OnButtonPress with this button.
/// </summary>
public class LanguageSelectButton : MonoBehaviour {
	public event Action<LanguageSelectButton> OnButtonPress;

	[SerializeField] Image m_CountryIcon = null;

	void Awake() {
		GetComponent<Button>().OnClickAsObservable().Subscribe(_ => {
			if(OnButtonPress != null) {
				OnButtonPress(this);
			}
		}).AddTo(this);
	}

	public void SetCountrySprite(Sprite sprite) {
		m_CountryIcon.sprite = sprite;
	}
}
