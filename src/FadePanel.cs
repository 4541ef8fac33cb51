/*
 * Holds a fade overlay with a game-over text group and a lives group; SetData sets the text and
 * hides all three by zeroing alpha, Reset only hides them.
 */
using UnityEngine;
using TMPro;

public class FadePanel : MonoBehaviour
{
  public CanvasGroup panel;
  public UnityEngine.UI.Image background;

	public CanvasGroup gameOverTextGroup;
	private TextMeshProUGUI fadeText;

	public CanvasGroup nineLivesGroup;
	public TextMeshProUGUI lifeCounter;

	private void Awake()
  {
		// SetData relies on this lookup, so it needs Awake to have run.
		fadeText = gameOverTextGroup.GetComponentInChildren<TextMeshProUGUI>();
	}

  public void SetData(string text)
  {
    panel.alpha = 0;
		gameOverTextGroup.alpha = 0;
		nineLivesGroup.alpha = 0;

		fadeText.text = text;
  }

  public void Reset()
  {
    panel.alpha = 0;
    gameOverTextGroup.alpha = 0;
    nineLivesGroup.alpha = 0;
	}
}
