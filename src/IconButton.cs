/*
 * Raises OnButtonPress when a press on the Button is released, and dims the icon to 0.32 alpha
 * while this component is disabled and back to full alpha when enabled.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

public class IconButton : MonoBehaviour
{
    public event Action OnButtonPress;

    [SerializeField] public Image icon;
    [SerializeField] public Image disableIcon;

    protected Button button;

    protected virtual void Awake()
    {
        button = GetComponent<Button>();
        // Each pointer down subscribes to only the next pointer up through Take(1), so
        // OnButtonPress fires on release and at most once per press.
        button.OnPointerDownAsObservable().SubscribeWithState(button, (e, btn) =>
        {
            btn.OnPointerUpAsObservable().Take(1).Subscribe(_ =>
            {
                if (OnButtonPress != null)
                    OnButtonPress();
            });
        });
    }

    public void SetIcon(Sprite s)
    {
        icon.sprite = s;
    }

    protected virtual void OnEnable()
    {
        if (icon != null)
        {
            // SetAlpha is called on the Image; its definition is not shown, and the code uses it
            // to set full opacity when enabled and 0.32 when disabled.
            icon.SetAlpha(1f);
        }
    }

    protected virtual void OnDisable()
    {
        if (icon != null)
        {
            icon.SetAlpha(0.32f);
        }
    }
}
