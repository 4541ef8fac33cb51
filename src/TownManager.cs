using UnityEngine;
using UniRx;

/// <summary>
/// Answers the town quest board: a selected quest becomes the running side quest, and an
/// abandoned one is dropped.
/// </summary>
public class TownManager : MonoBehaviour {
	void Awake() {
		GameStream stream = Game.gameStream;

		stream.EventsOfType<TownAction>()
			.Where(a => a.type == TownAction.ActionType.SELECT_QUEST)
			.Subscribe(a => SelectQuest(a.questId))
			.AddTo(this);

		stream.EventsOfType<TownAction>()
			.Where(a => a.type == TownAction.ActionType.ABANDON_QUEST)
			.Subscribe(a => AbandonQuest())
			.AddTo(this);
	}

	/// <summary>
	/// isOnSideQuest is set last, as the board redraws on it.
	/// </summary>
	void SelectQuest(string questId) {
		Quest quest = Game.instance.questManager.GetQuest(questId);
		if(quest == null) {
			return;
		}

		QuestData data = Game.instance.gameData.player.quest;
		quest.Start();
		data.currentSideQuest = quest;
		data.isOnSideQuest.Value = true;
	}

	void AbandonQuest() {
		QuestData data = Game.instance.gameData.player.quest;
		if(data.currentSideQuest != null) {
			data.currentSideQuest.isRunning = false;
		}

		data.currentSideQuest = null;
		data.isOnSideQuest.Value = false;
	}
}
