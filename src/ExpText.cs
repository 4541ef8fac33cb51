/*
 * Lays out a main text and an xp label side by side as one horizontally centered group. The xp
 * label uses 65% of the main font size, and both share one alpha.
 */
using UnityEngine;
using TMPro;

public class ExpText : MonoBehaviour
{
    [SerializeField] private TextMeshPro text;
    [SerializeField] private TextMeshPro xp;

    public void SetText(string text)
    {
        this.text.SetText(text);
    }

    public void SetFontSize(float fontSize)
    {
        text.fontSize = fontSize;
        xp.fontSize = fontSize * 0.65f;
    }

    public void SetAlpha(float alpha)
    {
        text.alpha = xp.alpha = alpha;
    }

    /// <summary>
    /// The main text is sized to its preferred size, and the combined width is both preferred
    /// widths plus a 0.06 gap. Each label's center is then offset from the group center; for
    /// example, widths 1.0 and 0.4 give a total of 1.46, placing the text at -0.23 and the xp at
    /// 0.53.
    /// </summary>
    public void Center()
    {
        Vector2 textPreferredValues = text.GetPreferredValues();
        text.rectTransform.sizeDelta = textPreferredValues;

        Vector2 xpPreferredValues = xp.GetPreferredValues();

        float space = 0.06f;
        float total = (textPreferredValues.x + xpPreferredValues.x + space);
        text.rectTransform.anchoredPosition = new Vector2(textPreferredValues.x / 2f - total / 2f, 0);
        xp.rectTransform.anchoredPosition = new Vector2(total / 2f - xpPreferredValues.x / 2f, 0);
    }
}
