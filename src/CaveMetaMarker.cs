/*
 * Picks a cave marker's sprite from two flags: a question mark until the cave is cleared, a chest
 * mark until its chests are collected, then hides the marker.
 */
using UnityEngine;
using UnityEngine.UI;

public class CaveMetaMarker : MetaMarker {
    [SerializeField]
    private Sprite questionMark;

    [SerializeField]
    private Sprite chestMark;

    private bool chestsCollected;
    private bool caveCleared;

    public void SetChestsCollected(bool chestsCollected) {
        this.chestsCollected = chestsCollected;
        UpdateMarker();
    }

    public void SetCaveCleared(bool caveCleared) {
        this.caveCleared = caveCleared;
        UpdateMarker();
    }

    private void UpdateMarker() {
        // Cleared status is checked first, so chestsCollected only affects the marker once the
        // cave is cleared.
        if (!caveCleared) {
            sprite.sprite = questionMark;
        } else if (!chestsCollected) {
            sprite.sprite = chestMark;
        } else {
            sprite.sprite = null;
            SetActive(false);
        }
    }
}
