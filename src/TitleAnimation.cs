/*
 * When the title animation ends, tells the assigned Title script to start the game, passing false.
 */
using UnityEngine;

public class TitleAnimation : MonoBehaviour {

    [SerializeField]
    private Title script;

    public void OnTitleAnimationEnd() {
        script.StartGame(false);
    }
}
