/*
 * Plays a two-stage skill reveal on an Animator. ShowUpgradeAnimation sets the Appear trigger and
 * shows the icon. OnAppeared raises onAppearedEvent and sets Open. OnOpened raises onOpenedEvent
 * and then the stored completion callback. Reset returns to the Empty state and hides the icon.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SkillAnimPanel : MonoBehaviour
{
    public event Action onAppearedEvent;
    public event Action onOpenedEvent;

    [SerializeField]
    private Image panel;

    [SerializeField]
    private Animator animator;

    [SerializeField]
    private Image icon;

    private int appearTriggerHash;
    private int openTriggerHash;
    private Action onComplete;

    private string emptyState = "Empty";

    void Awake()
    {
        appearTriggerHash = Animator.StringToHash("Appear");
        openTriggerHash = Animator.StringToHash("Open");

        // The icon stays hidden until ShowUpgradeAnimation runs.
        icon.gameObject.SetActive(false);
    }

    void Start()
    {

    }

    void Update()
    {
        // This reads global mouse input, so a left click anywhere publishes UI_NEXT, not only a
        // click on the panel.
        if (Input.GetMouseButtonDown(0))
        {
            Game.gameStream.Publish(new PlayerAction
            {
                type = PlayerAction.ActionType.UI_NEXT,
            });
        }
    }

    public void SetData(Skill skill)
    {
        icon.sprite = Game.instance.skillManager.GetSkillIcon(skill.data.skillId);
        // Sizes the icon to the sprite's own pixel rect.
        icon.rectTransform.sizeDelta = icon.sprite.rect.size;
    }

    public void ShowUpgradeAnimation(Action onComplete = null)
    {
        this.animator.SetTrigger(appearTriggerHash);

        icon.gameObject.SetActive(true);
        this.onComplete = onComplete;
    }

    public void Reset()
    {
        // Layer -1 plays the first state named Empty in any layer, starting at normalized time 0.
        animator.Play(emptyState, -1, 0.0f);
        icon.gameObject.SetActive(false);
    }

    public void OnAppeared()
    {
        if (onAppearedEvent != null)
        {
            onAppearedEvent();
        }

        // Open is set only after Appear reports back, which chains the two stages.
        animator.SetTrigger(openTriggerHash);
    }

    public void OnOpened()
    {
        if (onOpenedEvent != null)
        {
            onOpenedEvent();
        }

        // The completion callback runs after the observers of onOpenedEvent.
        if (onComplete != null)
        {
            onComplete();
        }
    }
}
