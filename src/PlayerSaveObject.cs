/*
 * Defines save records in layers: SaveObjectV1 holds core progress, V2 adds visited monuments and
 * completed caves, V3 adds quest sub-indices, and SaveObject adds Mew-game data and stamps version
 * 4 in its constructor. Each layer inherits every field of the one below it. The small
 * id-and-level and id-and-timestamp records are stored as arrays inside these layers, and
 * PlayerSaveObject carries its own version and unlock flags.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerSaveObject
{
    public const int Version = 1;
    
    [Flags]
    public enum Unlocks
    {
        None = 0,
        /// <summary>
        /// Bit 0, value 1, so it combines with other flags by bitwise or.
        /// </summary>
        MewGame = 1 << 0
    }

    public int version;
    public Unlocks unlocks;
    public string lastSave;

    public void Patch()
    {
        // Only the current Version has a case, and that case does nothing; other versions pass
        // through unchanged.
        switch (version)
        {
            case Version:
                break;
        }
    }
}

[Serializable]
public class QuestSaveObject
{
    public string id;
}

[Serializable]
public class EquipmentSaveObject
{
    public int id;
    public int level;
}

[Serializable]
public class ChestSaveObject
{
    public string id;
    public string timestamp;
}

[Serializable]
public class SkillSaveObject
{
    public string id;
    public int level;
}

[Serializable]
public class MetaSaveObject
{
    public string id;
    public string timestamp;
}

[Serializable]
public class MewSaveObject
{
    public bool isMewGame;
    public int modifiers;
    public float timePlayed;
    public int livesLeft;
}

[Serializable]
public class SaveObject : SaveObjectV3
{
    public MewSaveObject mew;

    public SaveObject()
    {
        // Assigns the inherited version field, so each new SaveObject reports 4.
        version = 4;
    }
}

[Serializable]
public class SaveObjectV1 : BaseSaveObject
{
    public Vector3 checkpoint;
    public int level;
    public int xp;
    public string mainQuestId;
    public int mainQuestIndex;
    public string sideQuestId;
    public int sideQuestIndex;
    public int health;
    public int mana;
    public int defence;
    public int gold;
    public EquipmentSaveObject[] equipmentObtained;
    public int[] equipmentEquipped;
    public SkillSaveObject[] skillsObtained;
    public string[] skillsEquipped;
    public ChestSaveObject[] chestsCollected;
    public QuestSaveObject[] questsCompleted;

    // This is flags
    public int unlocks;
}

public class SaveObjectV2 : SaveObjectV1
{
    public MetaSaveObject[] monumentsVisited;
    public MetaSaveObject[] cavesCompleted;
}

public class SaveObjectV3 : SaveObjectV2
{
    public int mainQuestSubIndex;
    public int sideQuestSubIndex;
}
