/*
 * Pushes the Cutscene_LeaveFoundersIsle scene each time a quest event reports a completed
 * questline, for as long as this object lives.
 */
using UnityEngine;
using UniRx;
using DG.Tweening;

public class Tutorial : MonoBehaviour {

	// Use this for initialization
	void Start () {
        Game.gameStream.EventsOfType<QuestEvent>().
            Where(e => e.type == QuestEvent.EventType.QUESTLINE_COMPLETE).
            Subscribe(e => {
                Game.instance.sceneManager.PushScene("Cutscene_LeaveFoundersIsle", null, null);
            }).AddTo(this);
	}
}
