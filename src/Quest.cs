using System;
using UniRx;

/// <summary>
/// The fixed data of one quest, read from the quest data in Resources.
/// </summary>
[Serializable]
public class StaticQuestData {
	public string questId;
	public string title;
	/// <summary>
	/// "Main" or "Side".
	/// </summary>
	public string type;
	public Quest.Reward reward;
	public Quest.Prereq prereq;
}

/// <summary>
/// A quest of the current game. QuestManager keeps one per quest id; index is the step the quest
/// is at and subIndex the part of that step. A quest is unlocked once every quest named in its
/// prerequisites is complete, and complete once its id is in meta.questsCompleted.
/// </summary>
public class Quest {
	public enum QuestType {
		Main,
		Side
	}

	[Serializable]
	public class Reward {
		public int gold;
		public int exp;
	}

	[Serializable]
	public class Prereq {
		public int level;
		public string[] quests;
	}

	public readonly string questId;
	public readonly string title;
	public readonly QuestType type;
	public readonly Reward reward;
	public readonly Prereq prereq;

	public int index;
	public int subIndex;

	public Quest(StaticQuestData data) {
		questId = data.questId;
		title = data.title;
		type = (QuestType)Enum.Parse(typeof(QuestType), data.type);
		reward = data.reward;
		prereq = data.prereq;
	}

	public string id { get { return questId; } }

	/// <summary>
	/// True while the quest is the current main or side quest and its step runs.
	/// </summary>
	public bool isRunning { get; internal set; }

	public bool isUnlocked {
		get {
			ReactiveCollection<string> completed = Game.instance.gameData.player.meta.questsCompleted;
			foreach(string quest in prereq.quests) {
				if(!completed.Contains(quest)) {
					return false;
				}
			}
			return true;
		}
	}

	public bool isLevelPrereqMet {
		get { return Game.instance.gameData.player.progression.level.Value >= prereq.level; }
	}

	public bool isComplete {
		get { return Game.instance.gameData.player.meta.questsCompleted.Contains(questId); }
	}

	/// <summary>
	/// Makes this the running main or side quest (by its type) at its first step; a quest it
	/// replaces stops.
	/// </summary>
	public void Start() {
		QuestData data = Game.instance.gameData.player.quest;
		Quest previous = type == QuestType.Main ? data.currentMainQuest : data.currentSideQuest;
		if(previous != null && previous != this) {
			previous.isRunning = false;
		}

		index = 0;
		subIndex = 0;
		isRunning = true;

		if(type == QuestType.Main) {
			data.currentMainQuest = this;
		}
		else {
			data.currentSideQuest = this;
		}
	}
}
