/*
 * Runs the world-map start sequence through subscriptions on the shared game event stream. On
 * scene activation it starts music, restores a saved game if there is one, and pans the camera in
 * along Z with the follow camera off, announcing a modal window. After the pan it turns the camera
 * back on and locks the minimap and inventory until the player's wake animation ends. A separate
 * subscription starts a main quest for new games, and a RESET event disposes the scene
 * subscriptions.
 */
using UniRx;
using DG.Tweening;
using Com.LuisPedroFonseca.ProCamera2D;

public class MainWorldMap : UnityEngine.MonoBehaviour {
	public UnityEngine.GameObject tileMapContainer;

	/// <summary>
	/// Local Z of the world camera at the start and end of the intro pan, and the pan length in
	/// seconds.
	/// </summary>
	public float cameraStartZ = -6.0f;
	public float cameraEndZ = -3.5f;
	public float cameraPanDuration = 3.0f;

	private CompositeDisposable subs = new CompositeDisposable();

	void Start() {
		// Completes on the first ENTER event or after 0.15 seconds, whichever comes first; either
		// way the completion handler publishes an EXIT event.
		Game.gameStream
			.EventsOfType<WorldMapTriggerEvent>()
			.Where(e2 => e2.type == WorldMapTriggerEvent.EventType.ENTER)
			.Take (1)
			.Take (System.TimeSpan.FromSeconds(0.15f))
			.Subscribe(e2 => {
			},
			() => {
				Game.gameStream.Publish(new WorldMapTriggerEvent{ type = WorldMapTriggerEvent.EventType.EXIT });
			})
			.AddTo(subs);

		Game.gameStream
			.EventsOfType<SystemEvent>()
			.Where(e => e.type == SystemEvent.EventType.SCENE_ACTIVATED)
			.Take (1)
			.Subscribe(e => {
				Game.instance.audioManager.PlayMusic(SoundEffect.OverworldMusic2);
				Game.instance.audioManager.PlayAmbience(SoundEffect.OverworldAmbience);

				if (Game.instance.saveManager.IsSavedGame) {
					Game.instance.saveManager.ReloadSave();
					// The saved position is only read after ReloadSave has run.
					Game.instance.player.TeleportTo(Game.instance.gameData.player.worldmap.position.Value);
					Game.instance.questManager.ReloadQuest();
				}

				Game.instance.gameData.system.GameStarted = true;

				// ProCamera2D stays off during the tween so it does not move the camera, and
				// OnComplete turns it back on.
				ProCamera2D.Instance.enabled = false;
				Game.instance.worldCamera.transform.SetLocalZ(this.cameraStartZ);
				Game.instance.player.SetAnimation();
				Game.instance.worldCamera.transform.DOLocalMoveZ(this.cameraEndZ, this.cameraPanDuration, false).OnStart(() => {
					Game.gameStream.Publish(new SystemEvent{ type = SystemEvent.EventType.MODAL_WINDOW_OPENED});
				}).OnComplete(() => {
					ProCamera2D.Instance.enabled = true;
					Game.instance.player.PlayAnimation();
					Game.gameStream.Publish(new SystemEvent{ type = SystemEvent.EventType.MODAL_WINDOW_CLOSED});
					// Minimap and inventory stay locked until the wake animation ends;
					// UPDATE_WORLD_UI is published after each change of these flags.
					Game.instance.gameData.system.CanOpenMinimap = false;
					Game.instance.gameData.system.CanOpenInventory = false;
					Game.gameStream.Publish(new SystemEvent{ type = SystemEvent.EventType.UPDATE_WORLD_UI});
					Game.gameStream
						.EventsOfType<PlayerEvent>()
						.Where(e2 => e2.type == PlayerEvent.EventType.WAKE_ANIM_END)
						.Take (1)
						.Subscribe((e2) => {
							Game.instance.gameData.system.CanOpenMinimap = true;
							Game.instance.gameData.system.CanOpenInventory = true;
							Game.gameStream.Publish(new SystemEvent{ type = SystemEvent.EventType.UPDATE_WORLD_UI});

							if (Game.instance.saveManager.IsSavedGame) {
								Game.instance.questManager.RestartQuest();

								// For a saved game with isMewGame set, whose current main quest id
								// starts with "MainQuest_012" at index 19, a QUESTLINE_COMPLETE
								// event is published after the quest restarts.
								if (Game.instance.gameData.mew.isMewGame && StringUtils.StartsWith(Game.instance.gameData.player.quest.currentMainQuest.id, "MainQuest_012")
									&& Game.instance.gameData.player.quest.currentMainQuest.index == 19) {
									Game.gameStream.Publish(new QuestEvent{ type = QuestEvent.EventType.QUESTLINE_COMPLETE });
								}
							}
						}).AddTo(subs);
				});
			}).AddTo(subs);

		// Acts only when the activated scene is of Overworld type; saved games skip this, since
		// their quest is restored in the subscription above.
		Game.gameStream
			.EventsOfType<SystemEvent>()
			.Where(e => e.type == SystemEvent.EventType.SCENE_ACTIVATED && Game.instance.sceneManager.currentScene.type == SceneType.Overworld)
			.Take (1)
			.Subscribe(e => {
				if (!Game.instance.saveManager.IsSavedGame) {
					Game.gameStream
						.EventsOfType<PlayerEvent>()
						.Where(se => se.type == PlayerEvent.EventType.WAKE_ANIM_END)
						.Take (1)
						.Subscribe((se) => {
							// A quest id in the activation event's info is started; a null or
							// empty id falls back to the first main quest, using the Mew variant
							// when isMewGame is set.
							bool isNextQuest = !string.IsNullOrEmpty(e.info.questId);
							if (isNextQuest) {
								Game.instance.gameData.player.quest.currentMainQuest = Game.instance.questManager.GetQuest(e.info.questId);
								Game.instance.gameData.player.quest.currentMainQuest.Start();
							}
							else {
								string questId = "MainQuest_001";
								if (Game.instance.gameData.mew.isMewGame) {
									questId = "MainQuest_001_Mew";
								}
								Game.instance.gameData.player.quest.currentMainQuest = Game.instance.questManager.GetQuest(questId);
								Game.instance.gameData.player.quest.currentMainQuest.Start();
							}
						}).AddTo(subs);
				}
			}).AddTo(subs);

		// Tied to the component with AddTo(this) rather than to subs, so it outlives the
		// subscriptions it disposes.
		Game.gameStream
			.EventsOfType<SystemEvent>()
			.Where(e => e.type == SystemEvent.EventType.RESET)
			.Subscribe(e => {
				this.subs.Dispose();
			}).AddTo(this);
	}
}
