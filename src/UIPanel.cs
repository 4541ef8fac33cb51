/*
 * Fades a CanvasGroup panel in and out with DOTween on unscaled time, so the fades run even when
 * the time scale is zero. Show activates the object and then fades to 1. Hide fades to 0 and
 * deactivates the object when the fade completes.
 */
using DG.Tweening;
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class UIPanel : MonoBehaviour
{
    [SerializeField]
    protected CanvasGroup cg;

    protected virtual void Awake()
    {
        // Panels start invisible until Show is called.
        cg.alpha = 0;
    }

    public void Show()
    {
        cg.gameObject.SetActive(true);

        // Killing the running tween first stops an interrupted Hide's OnComplete from deactivating
        // the panel again.
        cg.DOKill();
        cg.DOFade(1, 0.35f)
            .OnStart(() =>
            {
                // Input is enabled as soon as the fade starts, not when it finishes.
                cg.interactable = true;
                cg.blocksRaycasts = true;
            })
            .SetUpdate(isIndependentUpdate: true);
    }

    public void Hide()
    {
        cg.DOKill();
        cg.DOFade(0, 0.25f)
            .OnStart(() =>
            {
                // Input is cut at the start of the fade, so a fading panel can't be clicked.
                cg.interactable = false;
                cg.blocksRaycasts = false;
            })
            .OnComplete(() =>
            {
                cg.gameObject.SetActive(false);
                // Alpha is set back to 0 so the next Show always fades in from zero.
                cg.alpha = 0;
            })
            .SetUpdate(isIndependentUpdate: true);
    }
}
