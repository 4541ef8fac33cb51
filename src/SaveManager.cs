using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UniRx;
using CatQuest.Data.Static;

/// <summary>
/// Saves the game to the active file (the normal or the mew save) and loads it back into game
/// data. The player save, kept beside them, holds what outlasts a game: the unlocks and which
/// file was played last. Every file written is also handed to the cloud.
/// </summary>
public class SaveManager : MonoBehaviour {
	#region Constants

	public const string SAVE_FILE_NAME = "save.json";
	public const string MEW_SAVE_FILE_NAME = "save_mew.json";
	public const string PLAYER_SAVE_FILE_NAME = "player.json";

	#endregion

	#region Private Variables

	// The file the current game is written to.
	string m_SaveFileName = SAVE_FILE_NAME;

	// The save last loaded, which ReloadSave applies again.
	SaveObject m_LoadedSave;

	// Where a new game's checkpoint is: the one game data held before any save was loaded.
	Vector3 m_NewGameCheckpoint;

	#endregion

	#region Public Properties

	public PlayerSaveObject playerSaveObject { get; private set; }

	/// <summary>
	/// True once a save has been loaded into game data, until Reset.
	/// </summary>
	public bool IsSavedGame { get; private set; }

	#endregion

	#region Public Methods

	public void Initialize() {
		GameData gameData = Game.instance.gameData;
		m_NewGameCheckpoint = gameData.player.worldmap.lastCheckpoint.Value;

		playerSaveObject = ReadPlayerSave();
		playerSaveObject.Patch();
		gameData.mew.isUnlocked.Value = (playerSaveObject.unlocks & PlayerSaveObject.Unlocks.MewGame) != 0;

		Game.gameStream.EventsOfType<SaveEvent>()
			.Where(e => e.type == SaveEvent.EventType.LEVELED_UP || e.type == SaveEvent.EventType.FORCE_PLAYER_PROGRESS)
			.Subscribe(e => SaveGame())
			.AddTo(this);
	}

	/// <summary>
	/// Whether a valid normal save exists.
	/// </summary>
	public bool HasSavedGame() {
		return IsValidFile(SAVE_FILE_NAME);
	}

	/// <summary>
	/// Whether a valid mew save exists.
	/// </summary>
	public bool HasSavedMewGame() {
		return IsValidFile(MEW_SAVE_FILE_NAME);
	}

	/// <summary>
	/// Reads the file into game data; it becomes the file the game is written to and the player
	/// save's last save.
	/// </summary>
	public void LoadSavedGame(string file) {
		SaveUtil.Load(
			file,
			(SaveObject saveObject) => {
				ApplySaveObject(saveObject);

				m_LoadedSave = saveObject;
				m_SaveFileName = file;
				IsSavedGame = true;

				playerSaveObject.lastSave = file;
				WritePlayerSave();
			},
			(SaveUtil.LoadError err) => {
				Debug.LogErrorFormat("SaveManager::LoadSavedGame - {0}", err);
			}
		);
	}

	/// <summary>
	/// Applies the loaded save to game data again, with the player at its checkpoint.
	/// </summary>
	public void ReloadSave() {
		if(m_LoadedSave != null) {
			ApplySaveObject(m_LoadedSave);
		}
	}

	/// <summary>
	/// Game data back to a new game, written to the normal file.
	/// </summary>
	public void Reset() {
		IsSavedGame = false;
		m_LoadedSave = null;
		m_SaveFileName = SAVE_FILE_NAME;

		GameData gameData = Game.instance.gameData;
		PlayerData player = gameData.player;

		player.progression.lastLevel = 1;
		player.progression.level.Value = 1;
		player.progression.xp.Value = 0;
		player.currency.gold.Value = 0;

		UnEquipAll();
		player.equipment.obtained.Clear();

		Game.instance.skillManager.ResetSkills();
		player.skills.obtained.Clear();

		Game.instance.questManager.Reset();

		player.meta.unlocks.Value = Unlockables.None;
		player.meta.chestsCollected.Clear();
		player.meta.monumentsVisited.Clear();
		player.meta.cavesCompleted.Clear();
		player.meta.questsCompleted.Clear();

		player.worldmap.lastCheckpoint.Value = m_NewGameCheckpoint;

		player.combat.currentHealth.Value = player.combat.hp.Value;
		player.combat.currentMana.Value = player.combat.maxMana.Value;
		player.combat.currentDefence.Value = player.combat.defence.Value;

		gameData.mew.isMewGame = false;
		gameData.mew.modifiers = MewGameModifiers.None;
		gameData.mew.timePlayed.Value = 0f;
		gameData.mew.livesLeft.Value = 0;
		gameData.mew.isComplete.Value = false;
	}

	/// <summary>
	/// The game is a mew game with these modifiers and is written to the mew file.
	/// </summary>
	public void InitMewGame(MewGameModifiers modifiers) {
		m_SaveFileName = MEW_SAVE_FILE_NAME;

		Game.instance.gameData.mew.isMewGame = true;
		Game.instance.gameData.mew.modifiers = modifiers;
	}

	/// <summary>
	/// Sets the mew game unlock in the player save and writes it.
	/// </summary>
	public void UnlockMewGame() {
		playerSaveObject.unlocks |= PlayerSaveObject.Unlocks.MewGame;
		Game.instance.gameData.mew.isUnlocked.Value = true;

		WritePlayerSave();
	}

	/// <summary>
	/// The current game as a save, stamped with time, salt and hash.
	/// </summary>
	public SaveObject GetCurrentSaveObject() {
		GameData gameData = Game.instance.gameData;
		PlayerData player = gameData.player;
		SaveObject saveObject = new SaveObject();

		saveObject.checkpoint = player.worldmap.lastCheckpoint.Value;
		saveObject.level = player.progression.level.Value;
		saveObject.xp = player.progression.xp.Value;

		Quest mainQuest = player.quest.currentMainQuest;
		if(mainQuest != null) {
			saveObject.mainQuestId = mainQuest.id;
			saveObject.mainQuestIndex = mainQuest.index;
			saveObject.mainQuestSubIndex = mainQuest.subIndex;
		}

		Quest sideQuest = player.quest.currentSideQuest;
		if(sideQuest != null) {
			saveObject.sideQuestId = sideQuest.id;
			saveObject.sideQuestIndex = sideQuest.index;
			saveObject.sideQuestSubIndex = sideQuest.subIndex;
		}

		saveObject.health = player.combat.currentHealth.Value;
		saveObject.mana = player.combat.currentMana.Value;
		saveObject.defence = player.combat.currentDefence.Value;
		saveObject.gold = player.currency.gold.Value;

		List<EquipmentSaveObject> equipment = new List<EquipmentSaveObject>();
		foreach(Equipment piece in player.equipment.obtained.Values) {
			equipment.Add(new EquipmentSaveObject { id = piece.id, level = piece.level.Value });
		}
		saveObject.equipmentObtained = equipment.ToArray();
		saveObject.equipmentEquipped = (int[])player.equipment.equipped.Clone();

		List<SkillSaveObject> skills = new List<SkillSaveObject>();
		foreach(Skill skill in player.skills.obtained) {
			skills.Add(new SkillSaveObject { id = skill.data.skillId, level = skill.level });
		}
		saveObject.skillsObtained = skills.ToArray();

		string[] skillsEquipped = new string[player.skills.equipped.Count];
		for(int i = 0; i < skillsEquipped.Length; i++) {
			Skill skill = player.skills.equipped[i];
			skillsEquipped[i] = skill != null ? skill.data.skillId : string.Empty;
		}
		saveObject.skillsEquipped = skillsEquipped;

		List<ChestSaveObject> chests = new List<ChestSaveObject>();
		foreach(CollectionData chest in player.meta.chestsCollected) {
			chests.Add(new ChestSaveObject { id = chest.id, timestamp = SaveUtil.GetTimestamp(chest.timestamp) });
		}
		saveObject.chestsCollected = chests.ToArray();

		List<QuestSaveObject> quests = new List<QuestSaveObject>();
		foreach(string id in player.meta.questsCompleted) {
			quests.Add(new QuestSaveObject { id = id });
		}
		saveObject.questsCompleted = quests.ToArray();

		saveObject.unlocks = (int)player.meta.unlocks.Value;
		saveObject.monumentsVisited = ToMetaSaveObjects(player.meta.monumentsVisited);
		saveObject.cavesCompleted = ToMetaSaveObjects(player.meta.cavesCompleted);

		saveObject.mew = new MewSaveObject {
			isMewGame = gameData.mew.isMewGame,
			modifiers = (int)gameData.mew.modifiers,
			timePlayed = gameData.mew.timePlayed.Value,
			livesLeft = gameData.mew.livesLeft.Value
		};

		SaveUtil.Seal(saveObject);
		return saveObject;
	}

	#endregion

	#region Helper Methods

	/// <summary>
	/// Writes the current game to the active file and hands it to the cloud.
	/// </summary>
	void SaveGame() {
		string json = JsonUtility.ToJson(GetCurrentSaveObject());
		SaveUtil.Write(Path.Combine(SaveUtil.GetPersistentDataPath(), m_SaveFileName), json);
		MelreRio.GooglePlaySavedGame.instance.SaveGame(m_SaveFileName, json);

		if(!string.Equals(playerSaveObject.lastSave, m_SaveFileName, StringComparison.Ordinal)) {
			playerSaveObject.lastSave = m_SaveFileName;
			WritePlayerSave();
		}
	}

	/// <summary>
	/// Level and gear come before the current health, mana and defence, which they cap.
	/// </summary>
	void ApplySaveObject(SaveObject saveObject) {
		GameData gameData = Game.instance.gameData;
		PlayerData player = gameData.player;

		player.progression.lastLevel = saveObject.level;
		player.progression.level.Value = saveObject.level;
		player.progression.xp.Value = saveObject.xp;
		player.currency.gold.Value = saveObject.gold;

		UnEquipAll();
		player.equipment.obtained.Clear();
		foreach(EquipmentSaveObject piece in saveObject.equipmentObtained) {
			if(EquipData.Get(piece.id) != null) {
				player.equipment.obtained[piece.id] = new Equipment(piece.id, piece.level);
			}
		}
		for(int i = 0; i < saveObject.equipmentEquipped.Length && i < EquipmentManager.PART_COUNT; i++) {
			if(saveObject.equipmentEquipped[i] != -1) {
				Game.instance.equipmentManager.Equip(saveObject.equipmentEquipped[i], (EquipData.PartType)i);
			}
		}

		SkillManager skillManager = Game.instance.skillManager;
		skillManager.ResetSkills();
		player.skills.obtained.Clear();
		foreach(SkillSaveObject saved in saveObject.skillsObtained) {
			Skill skill = skillManager.GetSkill(saved.id);
			if(skill != null) {
				skill.level = saved.level;
				player.skills.obtained.Add(skill);
			}
		}
		for(int i = 0; i < saveObject.skillsEquipped.Length && i < player.skills.equipped.Count; i++) {
			if(!string.IsNullOrEmpty(saveObject.skillsEquipped[i])) {
				Skill skill = skillManager.GetSkill(saveObject.skillsEquipped[i]);
				if(skill != null) {
					skillManager.Equip(skill, i);
				}
			}
		}

		player.combat.currentHealth.Value = saveObject.health;
		player.combat.currentMana.Value = saveObject.mana;
		player.combat.currentDefence.Value = saveObject.defence;

		player.worldmap.lastCheckpoint.Value = saveObject.checkpoint;
		player.worldmap.position.Value = saveObject.checkpoint;

		player.meta.unlocks.Value = (Unlockables)saveObject.unlocks;

		player.meta.chestsCollected.Clear();
		foreach(ChestSaveObject chest in saveObject.chestsCollected) {
			player.meta.chestsCollected.Add(new CollectionData { id = chest.id, timestamp = SaveUtil.GetDateTime(chest.timestamp) });
		}
		FromMetaSaveObjects(saveObject.monumentsVisited, player.meta.monumentsVisited);
		FromMetaSaveObjects(saveObject.cavesCompleted, player.meta.cavesCompleted);

		player.meta.questsCompleted.Clear();
		foreach(QuestSaveObject quest in saveObject.questsCompleted) {
			player.meta.questsCompleted.Add(quest.id);
		}
		Game.instance.questManager.SetSavedQuests(saveObject);

		gameData.mew.isMewGame = saveObject.mew.isMewGame;
		gameData.mew.modifiers = (MewGameModifiers)saveObject.mew.modifiers;
		gameData.mew.timePlayed.Value = saveObject.mew.timePlayed;
		gameData.mew.livesLeft.Value = saveObject.mew.livesLeft;
	}

	void UnEquipAll() {
		for(int i = 0; i < EquipmentManager.PART_COUNT; i++) {
			Game.instance.equipmentManager.UnEquip((EquipData.PartType)i);
		}
	}

	static MetaSaveObject[] ToMetaSaveObjects(ReactiveCollection<CollectionData> collection) {
		List<MetaSaveObject> saved = new List<MetaSaveObject>();
		foreach(CollectionData item in collection) {
			saved.Add(new MetaSaveObject { id = item.id, timestamp = SaveUtil.GetTimestamp(item.timestamp) });
		}
		return saved.ToArray();
	}

	static void FromMetaSaveObjects(MetaSaveObject[] saved, ReactiveCollection<CollectionData> collection) {
		collection.Clear();
		foreach(MetaSaveObject item in saved) {
			collection.Add(new CollectionData { id = item.id, timestamp = SaveUtil.GetDateTime(item.timestamp) });
		}
	}

	static bool IsValidFile(string file) {
		bool isValid = false;
		SaveUtil.Load(file, (SaveObject saveObject) => isValid = true, null);
		return isValid;
	}

	PlayerSaveObject ReadPlayerSave() {
		string path = Path.Combine(SaveUtil.GetPersistentDataPath(), PLAYER_SAVE_FILE_NAME);
		PlayerSaveObject saved = null;
		if(File.Exists(path)) {
			try {
				saved = JsonUtility.FromJson<PlayerSaveObject>(File.ReadAllText(path));
			}
			catch(Exception e) {
				Debug.LogWarningFormat("SaveManager::ReadPlayerSave - unreadable player save, starting a new one: {0}", e.Message);
			}
		}

		if(saved == null) {
			saved = new PlayerSaveObject { version = PlayerSaveObject.Version };
		}
		return saved;
	}

	void WritePlayerSave() {
		playerSaveObject.version = PlayerSaveObject.Version;

		string json = JsonUtility.ToJson(playerSaveObject);
		SaveUtil.Write(Path.Combine(SaveUtil.GetPersistentDataPath(), PLAYER_SAVE_FILE_NAME), json);
		MelreRio.GooglePlaySavedGame.instance.SaveGame(PLAYER_SAVE_FILE_NAME, json);
	}

	#endregion
}
