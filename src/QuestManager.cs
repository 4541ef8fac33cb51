using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds one Quest per quest id (gameData.world.quests) and the running main and side quests
/// (gameData.player.quest). A loaded save hands over its quests, which ReloadQuest puts back at
/// their saved steps and RestartQuest runs again.
/// </summary>
public class QuestManager : MonoBehaviour {
	public const string DATA_PATH = "Data/quests";

	[Serializable]
	class QuestDataList {
		public StaticQuestData[] quests;
	}

	StaticQuestData[] m_QuestData = new StaticQuestData[0];

	// The quests of the save last handed over by SaveManager.
	string m_SavedMainQuestId;
	int m_SavedMainQuestIndex;
	int m_SavedMainQuestSubIndex;
	string m_SavedSideQuestId;
	int m_SavedSideQuestIndex;
	int m_SavedSideQuestSubIndex;

	#region Public Methods

	public void LoadData() {
		TextAsset asset = Resources.Load<TextAsset>(DATA_PATH);
		if(asset == null) {
			Debug.LogErrorFormat("QuestManager::LoadData - no quest data at {0}", DATA_PATH);
			return;
		}

		m_QuestData = JsonUtility.FromJson<QuestDataList>(asset.text).quests;
	}

	/// <summary>
	/// Makes a Quest for each loaded quest.
	/// </summary>
	public void Initialize() {
		Dictionary<string, Quest> quests = new Dictionary<string, Quest>();
		foreach(StaticQuestData data in m_QuestData) {
			quests[data.questId] = new Quest(data);
		}

		Game.instance.gameData.world.quests = quests;
	}

	/// <summary>
	/// Null (with a warning) for an unknown id.
	/// </summary>
	public Quest GetQuest(string id) {
		Quest quest = null;
		if(string.IsNullOrEmpty(id) || !Game.instance.gameData.world.quests.TryGetValue(id, out quest)) {
			Debug.LogWarningFormat("QuestManager::GetQuest - unknown quest {0}", id);
		}
		return quest;
	}

	/// <summary>
	/// Stops the running quests: no main or side quest.
	/// </summary>
	public void ResetQuest() {
		QuestData data = Game.instance.gameData.player.quest;
		Stop(data.currentMainQuest);
		Stop(data.currentSideQuest);

		data.currentMainQuest = null;
		data.currentSideQuest = null;
		data.isOnSideQuest.Value = false;
	}

	/// <summary>
	/// A new game's quests: none running, every quest back at its first step, no saved quests.
	/// </summary>
	public void Reset() {
		ResetQuest();

		foreach(Quest quest in Game.instance.gameData.world.quests.Values) {
			quest.index = 0;
			quest.subIndex = 0;
			quest.isRunning = false;
		}

		m_SavedMainQuestId = null;
		m_SavedMainQuestIndex = 0;
		m_SavedMainQuestSubIndex = 0;
		m_SavedSideQuestId = null;
		m_SavedSideQuestIndex = 0;
		m_SavedSideQuestSubIndex = 0;
	}

	/// <summary>
	/// Puts the saved main and side quests back as the current ones, at their saved steps. They run
	/// again on RestartQuest.
	/// </summary>
	public void ReloadQuest() {
		QuestData data = Game.instance.gameData.player.quest;
		Stop(data.currentMainQuest);
		Stop(data.currentSideQuest);

		data.currentMainQuest = Restore(m_SavedMainQuestId, m_SavedMainQuestIndex, m_SavedMainQuestSubIndex);
		data.currentSideQuest = Restore(m_SavedSideQuestId, m_SavedSideQuestIndex, m_SavedSideQuestSubIndex);
		data.isOnSideQuest.Value = data.currentSideQuest != null;
	}

	/// <summary>
	/// Runs the current main and side quests again from the steps they are at.
	/// </summary>
	public void RestartQuest() {
		QuestData data = Game.instance.gameData.player.quest;
		if(data.currentMainQuest != null) {
			data.currentMainQuest.isRunning = true;
		}
		if(data.currentSideQuest != null) {
			data.currentSideQuest.isRunning = true;
		}
	}

	public int GetMainQuestsCompletedCount() {
		return GetCompletedCount(Quest.QuestType.Main);
	}

	public int GetSideQuestsCompletedCount() {
		return GetCompletedCount(Quest.QuestType.Side);
	}

	#endregion

	#region Internal Methods

	/// <summary>
	/// Takes the quests of a save (SaveManager) and puts them back as the current ones.
	/// </summary>
	internal void SetSavedQuests(SaveObject saveObject) {
		m_SavedMainQuestId = saveObject.mainQuestId;
		m_SavedMainQuestIndex = saveObject.mainQuestIndex;
		m_SavedMainQuestSubIndex = saveObject.mainQuestSubIndex;
		m_SavedSideQuestId = saveObject.sideQuestId;
		m_SavedSideQuestIndex = saveObject.sideQuestIndex;
		m_SavedSideQuestSubIndex = saveObject.sideQuestSubIndex;

		ReloadQuest();
	}

	#endregion

	#region Helper Methods

	Quest Restore(string id, int index, int subIndex) {
		if(string.IsNullOrEmpty(id)) {
			return null;
		}

		Quest quest = GetQuest(id);
		if(quest != null) {
			quest.index = index;
			quest.subIndex = subIndex;
			quest.isRunning = false;
		}
		return quest;
	}

	static void Stop(Quest quest) {
		if(quest != null) {
			quest.isRunning = false;
		}
	}

	int GetCompletedCount(Quest.QuestType type) {
		int count = 0;
		Dictionary<string, Quest> quests = Game.instance.gameData.world.quests;
		foreach(string id in Game.instance.gameData.player.meta.questsCompleted) {
			Quest quest;
			if(quests.TryGetValue(id, out quest) && quest.type == type) {
				count++;
			}
		}
		return count;
	}

	#endregion
}
