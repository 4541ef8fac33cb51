/*
 * Plays a one-shot Animator clip on demand and hands control to an optional callback when it ends.
 * The Animator stays disabled between plays. PlayAnimation enables it and sets the Play trigger.
 * OnAnimationEnd runs the stored callback, and then Reset rewinds to the Empty state and disables
 * the Animator again.
 */
using UnityEngine;
using System;

public class PlayOnceAnimation : MonoBehaviour
{
    private Animator animator;
    private int playHash;
    private int emptyStateHash;
    private Action onAnimationEnd;

    void Awake()
    {
        animator = GetComponent<Animator>();
        animator.enabled = false;

        playHash = Animator.StringToHash("Play");
        emptyStateHash = Animator.StringToHash("Empty");
    }

    public void PlayAnimation(Action onAnimationEnd = null)
    {
        animator.enabled = true;
        animator.SetTrigger(playHash);
        this.onAnimationEnd = onAnimationEnd;
    }

    void OnAnimationEnd()
    {
        if (onAnimationEnd != null)
        {
            onAnimationEnd();
        }

        Reset();
    }

    public void Reset()
    {
        animator.ResetTrigger(playHash);
        // Layer -1 plays the first state named Empty in any layer, and normalized time 0 starts it
        // from the beginning, so the next play begins cleanly.
        animator.Play(emptyStateHash, -1, 0.0f);
        animator.enabled = false;
    }
}
