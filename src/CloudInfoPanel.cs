/*
 * Shows a level, a render-texture preview and a timestamp in one selectable panel that a caller
 * fills through the setters. Pressing the button plays the button-press sound, releasing it raises
 * OnSelect, and both subscriptions end with this object through AddTo.
 */
using System;

using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using UniRx;
using UniRx.Triggers;

public class CloudInfoPanel : MonoBehaviour
{
    public event Action OnSelect;

    [SerializeField] private TextMeshProUGUI levelText;
    [SerializeField] private RawImage rawImage;
    [SerializeField] private Button btn;
    [SerializeField] private TextMeshProUGUI timestampText;

    void Start()
    {
        btn.OnPointerDownAsObservable().Subscribe(e =>
            {
                Game.instance.audioManager.PlayEffect(SoundEffect.ButtonPress);
            })
            .AddTo(this);
        // Selection is raised on pointer up rather than on click, and the null check keeps the
        // release silent when nothing has subscribed.
        btn.OnPointerUpAsObservable().Subscribe(e =>
            {
                if (OnSelect != null)
                {
                    OnSelect();
                }
            })
            .AddTo(this);
    }

    public void SetRenderTexture(RenderTexture rt)
    {
        rawImage.texture = rt;
    }

    public void SetTimestamp(DateTime datetime)
    {
        // Day comes before month, and hours use the 24-hour clock.
        timestampText.text = datetime.ToString("dd/MM/yyyy HH:mm");
    }

    public void SetLevel(int level)
    {
        levelText.text = string.Format(
            LocalizationManager.instance.GetString(StringKey.GNR_LEVEL_FORMAT),
            level
        );
    }
}
