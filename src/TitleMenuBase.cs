using System.Collections.Generic;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the console and mobile title menus share: the two pages (0 normal game, 1 mew game) and
/// their entries, the page arrows and the menu's subscriptions, which Dispose ends.
/// </summary>
public class TitleMenuBase : MonoBehaviour {
	[SerializeField] protected List<TextMeshProUGUI> texts = null;
	[SerializeField] protected List<TextMeshProUGUI> mewGameTexts = null;
	[SerializeField] protected GameObject HGroupDividerPrefab = null;
	[SerializeField] protected RectTransform scrollRectContentTransform = null;
	[SerializeField] protected RectTransform normalRectTransform = null;
	[SerializeField] protected RectTransform mewRectTransform = null;
	[SerializeField] protected IconButton leftArrow = null;
	[SerializeField] protected IconButton rightArrow = null;
	[SerializeField] protected GamepadButton leftButtonHint = null;
	[SerializeField] protected GamepadButton rightButtonHint = null;
	[SerializeField] protected Image mewGameNotif = null;
	[SerializeField] protected CanvasGroup mewGameNotifCanvasGroup = null;
	[SerializeField] protected Image topLine = null;
	[SerializeField] protected Image bottomLine = null;
	[SerializeField] protected Image paw = null;

	protected int _pageIndex;
	protected CompositeDisposable subs = new CompositeDisposable();

	public int PageIndex {
		get { return _pageIndex; }
	}

	public void Dispose() {
		subs.Dispose();
	}
}
