/*
 * Sets a panel's main text and subtext from two strings; it keeps no other state.
 */
using UnityEngine;
using TMPro;

public class TextPanel : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI text;

    [SerializeField]
    private TextMeshProUGUI subtext;

    public void SetData(string text, string subtext)
    {
        this.text.text = text;
        this.subtext.text = subtext;
    }
}
