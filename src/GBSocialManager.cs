/*
 * Connects the game to Google Play Games: it activates the platform and signs the player in on
 * load, then turns changes in player progress into achievement reports. Start wires reactive
 * subscriptions on game data and on the game event stream. Each progress subscription converts a
 * count into a percentage and passes it to ReportProgress, which turns it back into steps; other
 * subscriptions call UnlockAchievement directly. Both report paths only log while the local user
 * is not authenticated. Callbacks waiting for sign-in are queued in authCallbacks and all run when
 * OnAuthenticate fires.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UniRx;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using CatQuest.GameInstance;

public class GBSocialManager : MonoBehaviour {
	/// <summary>
	/// Set in Awake to the most recently awakened component; nothing here clears it.
	/// </summary>
	public static GBSocialManager instance = null;

	/// <summary>
	/// Platform achievement ids, indexed by the integer value of AchievementId; an empty entry
	/// makes both report methods skip that achievement.
	/// </summary>
	private string[] achIds = new string[]{
        "ACHIEVEMENT_ID_PLACEHOLDER_01",
        "ACHIEVEMENT_ID_PLACEHOLDER_02",
		"ACHIEVEMENT_ID_PLACEHOLDER_03",
        "ACHIEVEMENT_ID_PLACEHOLDER_04",
        "ACHIEVEMENT_ID_PLACEHOLDER_05",
        "ACHIEVEMENT_ID_PLACEHOLDER_06",
        "ACHIEVEMENT_ID_PLACEHOLDER_07",
        "ACHIEVEMENT_ID_PLACEHOLDER_08",
        "ACHIEVEMENT_ID_PLACEHOLDER_09",
        "ACHIEVEMENT_ID_PLACEHOLDER_10",
        "ACHIEVEMENT_ID_PLACEHOLDER_11",
        "ACHIEVEMENT_ID_PLACEHOLDER_12",
        "ACHIEVEMENT_ID_PLACEHOLDER_13"
	};

    /// <summary>
    /// Step totals for the progress achievements, indexed by the integer value of AchievementId:
    /// level, caves, main quests, side quests, skills, equipment, monuments.
    /// </summary>
    private int[] achMax = new int[]{
        99,
        52,
        12,
        62,
        7,
        66,
        15
    };

    private ILocalUser cachedLocalUser = null;
    /// <summary>
    /// Loaded achievement list whose percentCompleted is updated after each step report; it stays
    /// null until OnAchievementsLoaded is called.
    /// </summary>
    private IAchievement[] cachedAchievements = null;
    /// <summary>
    /// Callbacks waiting for a sign-in result; OnAuthenticate runs them and then clears the list.
    /// </summary>
    private List<Action<bool>> authCallbacks = new List<Action<bool>>();

	void Awake() {
		instance = this;

		// The configuration has to be registered before Activate, which makes Play Games the
		// platform behind Unity's Social API, so the Authenticate call below already goes to Play
		// Games.
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
			.EnableSavedGames()
			.Build();

		PlayGamesPlatform.InitializeInstance(config);

		PlayGamesPlatform.Activate();

		Social.localUser.Authenticate(OnAuthenticate);
	}

    void Start() {
        SetupAchievementEvents();
    }	

	/// <summary>
	/// Runs the callback at once if signed in; otherwise it queues the callback and starts another
	/// sign-in, so two calls made before the first result both land in the queue and both run on
	/// the first OnAuthenticate.
	/// </summary>
	public void Authenticate(Action<bool> callback) {
		Debug.Log("attempt to authenticate");
		if(Social.localUser.authenticated) {
			Debug.Log("authenticated");
			if(callback != null) callback(true);
		}
		else {
			Debug.Log("pending auth, add callback");
			if(callback != null) authCallbacks.Add(callback);
			Social.localUser.Authenticate(OnAuthenticate);
		}
	}

	/// <summary>
	/// Signs in first when needed and opens the achievements screen only if that sign-in succeeds;
	/// this path does not run the queued callbacks.
	/// </summary>
	public void ShowAchievementsUI() {
		if(Social.localUser.authenticated == false) {
			Social.localUser.Authenticate(delegate(bool success) {
				if(success)
					Social.ShowAchievementsUI();
			});
		}
		else {
			Social.ShowAchievementsUI();
		}
	}	

	/// <summary>
	/// progress is a percentage of the achievement's step total in achMax, turned back into whole
	/// steps, e.g. level 50 of 99 gives 50.5%, which is 50 of 99 steps.
	/// </summary>
	public void ReportProgress(AchievementId id, double progress) {
        if(Social.localUser.authenticated) {
			// achIds and achMax are both indexed by id, so only ids below achMax's length of seven
			// can be reported as progress.
			string achId =  achIds[(int)id];
			if(!string.IsNullOrEmpty(achId)) {
                // SetStepsAtLeast asks only for a minimum step count, so a report lower than the
                // stored one does not take progress back. For example, 26 of 52 caves arrives as
                // 50%, and 50 * 52 / 100 gives 26 steps.
                PlayGamesPlatform.Instance.SetStepsAtLeast(
                    achId,
                    (int)Math.Round(progress * achMax[(int)id] / 100.0),
                    (bool result) => {
                        // The cached percentage is updated whatever the result reports.
                        if(cachedAchievements != null) {
                            for(int i = 0; i < cachedAchievements.Length; i++) {
                                if(cachedAchievements[i].id == achId)
                                    cachedAchievements[i].percentCompleted = progress;
                            }
                        }
                    }
                );
			}
		}
        else {
            Debug.Log("user not authenticated");
        }
	}

    public void ReportUIntProgress(AchievementId id, uint progress, uint max) {
    }

	/// <summary>
	/// Unlocks a single-step achievement; a failure is only logged and is not retried.
	/// </summary>
	public void UnlockAchievement(AchievementId id) {
        if(Social.localUser.authenticated) {
			string achId = achIds[(int)id];
			if(!string.IsNullOrEmpty(achId)) {
				PlayGamesPlatform.Instance.UnlockAchievement(
					achId,
                    delegate(bool success) {
						if(!success) {
							Debug.LogErrorFormat("GBSocialManager::UnlockAchievement failed to unlock achievement {0}", id);
                        }
                    }
                );
			}
		}
	    else {
            Debug.Log("user not authenticated");
        }
	}

	public void ResetAchievements() {
	}

	/// <summary>
	/// Runs every queued callback with the same result, then empties the queue.
	/// </summary>
	void OnAuthenticate(bool success) {
		// Callbacks run in the order they were queued.
		for(int i = 0; i < authCallbacks.Count; i++)
			authCallbacks[i](success);
		authCallbacks.Clear();
	}

	void OnAchievementsLoaded(IAchievement[] achievements) {
		cachedAchievements = achievements;
	}

    private void SetupAchievementEvents() {
        Debug.Log("GBSocialManager::SetupAchievementEvents");

        // Each progress subscription clamps its count to the achievement's total and reports it as
        // a percentage; level 33 of 99 becomes 33.33%, which ReportProgress rounds back to 33
        // steps.
        Game.instance.gameData.player.progression.level.Subscribe(v => {
            int max = achMax[(int)AchievementId.Level99];
            v = Mathf.Clamp(v, 0, max);
            if(v <= max)
                ReportProgress(AchievementId.Level99, ((double)v / (double)max) * 100.0);
        });

        Game.instance.gameData.player.meta.cavesCompleted.ObserveCountChanged().Subscribe(v => {
                int max = achMax[(int)AchievementId.ClearAllDungeons];
                v = Mathf.Clamp(v, 0, max);
                if(v <= max)
                    ReportProgress(AchievementId.ClearAllDungeons, ((double)v / (double)max) * 100.0);
        });

        // Any change in the completed-quest count re-reads both the main and side quest totals
        // from the quest manager instead of using the emitted count, so both achievements are
        // refreshed together.
        Game.instance.gameData.player.meta.questsCompleted.ObserveCountChanged().Subscribe(e => {
                {
                    int max = achMax[(int)AchievementId.CompleteAllMQ];
                    int v = Game.instance.questManager.GetMainQuestsCompletedCount();
                    v = Mathf.Clamp(v, 0, max);
                    if(v <= max)
                        ReportProgress(AchievementId.CompleteAllMQ, ((double)v / (double)max) * 100.0);

                    max = achMax[(int)AchievementId.CompleteAllSQ];
                    v = Game.instance.questManager.GetSideQuestsCompletedCount();
                    v = Mathf.Clamp(v, 0, max);
                    if(v <= max)
                        ReportProgress(AchievementId.CompleteAllSQ, ((double)v / (double)max) * 100.0);
                }
        });

        Game.instance.gameData.player.skills.obtained.ObserveCountChanged().Subscribe(v => {
            int max = achMax[(int)AchievementId.ObtainedAllSkills];
            v = Mathf.Clamp(v, 0, max);
            if(v <= max)
                ReportProgress(AchievementId.ObtainedAllSkills, ((double)v / (double)max) * 100.0);
        });

        Game.instance.gameData.player.equipment.obtained.ObserveCountChanged().Subscribe(v => {
            int max = achMax[(int)AchievementId.ObtainedAllEquipments];
            v = Mathf.Clamp(v, 0, max);
            if(v <= max)
                ReportProgress(AchievementId.ObtainedAllEquipments, ((double)v / (double)max) * 100.0);

            // Counts obtained equipment whose id is one of three specific values; the unlock is
            // requested as soon as the third is counted, and again on every later count change
            // while all three are held.
            int masterPieces = 0;
            foreach(Equipment equipment in Game.instance.gameData.player.equipment.obtained.Values) {
                if(equipment.id == 70 || equipment.id == 71 || equipment.id == 72)
                    masterPieces++;
                if(masterPieces == 3)
                    UnlockAchievement(AchievementId.MewTheOldMaster);
            }
        });

        Game.instance.gameData.player.meta.monumentsVisited.ObserveCountChanged().Subscribe(v => {
            int max = achMax[(int)AchievementId.VisitedAllMonuments];
            v = Mathf.Clamp(v, 0, max);
            if(v <= max) {
            }
        });

        // When a questline ends in a game with modifiers, every active modifier unlocks its own
        // achievement, so one completion can unlock several.
        Game.gameStream.EventsOfType<QuestEvent>().
            Where(e => e.type == QuestEvent.EventType.QUESTLINE_COMPLETE).
            Subscribe(e => {
                if(Game.instance.gameData.mew.isMewGame) {
                    if(MewGameManager.Instance.IsModifierActive(MewGameModifiers.FurryArmored))
                        UnlockAchievement(AchievementId.MewFurryArmored);
                    if(MewGameManager.Instance.IsModifierActive(MewGameModifiers.LevelOne))
                        UnlockAchievement(AchievementId.MewLevelOne);
                    if(MewGameManager.Instance.IsModifierActive(MewGameModifiers.NakedCat))
                        UnlockAchievement(AchievementId.MewNakedCat);
                    if(MewGameManager.Instance.IsModifierActive(MewGameModifiers.NineLives))
                        UnlockAchievement(AchievementId.MewNineLives);
                    if(MewGameManager.Instance.IsModifierActive(MewGameModifiers.StrongerEnemies))
                        UnlockAchievement(AchievementId.MewStrongerEnemies);
                }
            });
    }
}
