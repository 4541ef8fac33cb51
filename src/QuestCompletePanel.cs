/*
 * Shows the quest-complete rewards and runs the Animator's Play trigger, then calls back when the
 * animation reports its end. SetData fills the experience and gold rows. PlayAnimation restarts
 * from the Empty state before setting the trigger. OnAnimationEnd invokes the stored callback and
 * keeps it stored.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class QuestCompletePanel : MonoBehaviour
{
    [SerializeField]
    private Image stamp;

    [SerializeField]
    private IconText exp;

    [SerializeField]
    private IconText gold;

    private Animator animator;
    private int playHash;
    private Action onAnimationEnd;

    void Awake()
    {
        animator = GetComponent<Animator>();
        playHash = Animator.StringToHash("Play");
    }

    public void SetData(int exp, int gold)
    {
        // An amount of zero or less hides its row, but the row's text is still written.
        this.exp.gameObject.SetActive(exp > 0);
        this.exp.SetText(exp.ToString());

        this.gold.gameObject.SetActive(gold > 0);
        this.gold.SetText(gold.ToString());
    }

    public void PlayAnimation(Action onAnimationEnd = null)
    {
        // Jumping to Empty first makes a replay start over even if an earlier run was part-way
        // through.
        animator.Play("Empty", -1, 0.0f);
        animator.SetTrigger(playHash);
        this.onAnimationEnd = onAnimationEnd;
    }

    void OnAnimationEnd()
    {
        if (onAnimationEnd != null)
        {
            onAnimationEnd();
        }
    }
}
