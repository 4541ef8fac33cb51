/*
 * Disables input and plays victory music on start; after OnTitleAppeared, a five-second timer that
 * ignores time scale resets the game and loads the title scene.
 */
using System;
using UniRx;
using UnityEngine;

public class TimedDemoEnd : MonoBehaviour {
	void Start () {
		Game.instance.input.SetInputState(InputHandler.InputState.None);

		Game.instance.audioManager.PlayMusic(SoundEffect.VictoryMusic);
	}

	public void OnTitleAppeared() {
		Observable.Timer(TimeSpan.FromSeconds(5.0f), Scheduler.MainThreadIgnoreTimeScale).Subscribe(e => {
			Game.instance.Reset();
			Game.instance.sceneManager.ChangeScene("Title", null, o => {
				if (o >= 0.9f) {
					Game.instance.LateReset(false);
				}
			});
		});
	}
}
