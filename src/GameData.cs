/*
 * Declares the serializable data tree for a running game: GameData holds player, world, AI, system
 * and Mew-game sections, and PlayerData groups progression, currency, combat, inventory, world
 * map, skills, quests, equipment, meta and statistics. Most values are UniRx reactive properties
 * or collections, so other code can subscribe to changes instead of polling. CombatData also
 * serves enemies through EnemyData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniRx;

[Serializable]
public class GameData
{
    public PlayerData player;
    public WorldData world;
    public AIData ai;
    public SystemData system;
    public MewGameData mew;
}

[Serializable]
public class MewGameData
{
    public bool isMewGame;
    public MewGameModifiers modifiers;
    public bool isFirstUnlocked = true;    // Whether the modifiers menu has been displayed to the player prior.
    /// <summary>
    /// The reactive flags and counters start at false or zero, so subscribers get a defined first
    /// value.
    /// </summary>
    public BoolReactiveProperty isUnlocked = new BoolReactiveProperty(false);
    public FloatReactiveProperty timePlayed = new FloatReactiveProperty(0f);
    public IntReactiveProperty livesLeft = new IntReactiveProperty(0);
    public BoolReactiveProperty isComplete = new BoolReactiveProperty(false);
}

[Serializable]
public class ProgressionData
{
    public IntReactiveProperty level;
    public IntReactiveProperty xp;
    public int lastLevel;
}

[Serializable]
public class CurrencyData
{
    public IntReactiveProperty gold;
    public IntReactiveProperty gem;
}

[Serializable]
public class CombatData
{
    public IntReactiveProperty currentHealth;
    public IntReactiveProperty currentDefence;
    public FloatReactiveProperty baseAttackSpeed;
    public FloatReactiveProperty baseAttackTime;
    public IntReactiveProperty currentMana;
    public IntReactiveProperty maxMana;
    public FloatReactiveProperty defenceRegenTime;
    public FloatReactiveProperty defenceRegenDelay;
    public BoolReactiveProperty isInCombat;

    public IntStat defence = new IntStat(0, 0, int.MaxValue);
    public IntStat hp = new IntStat(0, 1, int.MaxValue);
    public IntStat attack = new IntStat(0, 1, int.MaxValue);
    public IntStat magic = new IntStat(0, 1, int.MaxValue);
    /// <summary>
    /// As inputs to Formula.GetDamageResist, the -100 and 100 given here would yield damage factors
    /// of 2 and 0.
    /// </summary>
    public IntStat physicalResistance = new IntStat(0, -100, 100);
    public IntStat magicalResistance = new IntStat(0, -100, 100);
    /// <summary>
    /// As inputs to Formula.GetDamageBuff, the -100 and 1000 given here would yield factors of 0
    /// and 11.
    /// </summary>
    public IntStat physicalBuff = new IntStat(0, -100, 1000);
    public IntStat magicalBuff = new IntStat(0, -100, 1000);
    /// <summary>
    /// Through GetAttackSpeedMultiplier, this value adds straight to baseAttackSpeed as percent
    /// points.
    /// </summary>
    public IntStat increasedAttackSpeed = new IntStat(0, -100, 600);
}

[Serializable]
public class InventoryItemData
{
    public enum Category
    {
        Equipment,
        Collectible,
        Skill,
        /// <summary>
        /// Max is the last member, so its value 3 equals the number of categories before it.
        /// </summary>
        Max
    }

    /// <summary>
    /// Category, type and id are readonly and set only by the constructor; amount is the one part
    /// that changes after creation, through its reactive property.
    /// </summary>
    public readonly Category category;
    public readonly int typeId;
    public readonly string id;
    public IntReactiveProperty amount;

    /// <summary>
    /// id is optional and stays null when omitted; amount is wrapped in a new reactive property, so
    /// each item exposes its own observable count.
    /// </summary>
    public InventoryItemData(Category category, int typeId, int amount, string id = null)
    {
        this.category = category;
        this.typeId = typeId;
        this.id = id;
        this.amount = new IntReactiveProperty(amount);
    }
}

[Serializable]
public class InventoryData
{
    /// <summary>
    /// Backed by a new empty list; adds and removes raise UniRx collection events.
    /// </summary>
    public ReactiveCollection<InventoryItemData> items = new ReactiveCollection<InventoryItemData>(new List<InventoryItemData>());
}

[Serializable]
public class PlayerWorldMapData
{
    public FloatStat maxMoveSpeed = new FloatStat(2.1f, float.MinValue, float.MaxValue);
    public FloatStat currentMoveSpeed = new FloatStat(0f, float.MinValue, float.MaxValue);
    public FloatStat size = new FloatStat(0.25f, float.MinValue, float.MaxValue);
    public Vector3ReactiveProperty lastCheckpoint;
    public Vector3ReactiveProperty lastPosition;
    public Vector3ReactiveProperty position;
    public Vector3ReactiveProperty facing;
    public FloatReactiveProperty acceleration;
    public FloatReactiveProperty deceleration;
    [HideInInspector] public IntReactiveProperty pathIndex;
    public BoolReactiveProperty isMoving;
    public BoolReactiveProperty isTakingOff;
    public BoolReactiveProperty isLanding;
    public BoolReactiveProperty isFlying;
    /// <summary>
    /// Path points are held in a reactive list, so observers see each point as it is added or
    /// removed.
    /// </summary>
    public ReactiveCollection<Vector3> path = new ReactiveCollection<Vector3>(new List<Vector3>());
}

[Serializable]
public class SkillData
{
    public IntReactiveProperty maxEquippable;
    public ReactiveCollection<Skill> obtained = new ReactiveCollection<Skill>(new List<Skill>());
    /// <summary>
    /// Built from a four-element array, so equipped starts with four null slots rather than empty,
    /// and code reading it must check each slot for null.
    /// </summary>
    public ReactiveCollection<Skill> equipped = new ReactiveCollection<Skill>(new Skill[4]);
}

[Serializable]
public class QuestData
{
    [HideInInspector] public BoolReactiveProperty isOnSideQuest;
    public Quest currentMainQuest;
    public Quest currentSideQuest;
}

[Serializable]
public class PlayerData
{
    public ProgressionData progression;
    public CurrencyData currency;
    public CombatData combat;
    public InventoryData inventory;
    public PlayerWorldMapData worldmap;
    public SkillData skills;
    public QuestData quest;
    public EquipmentData equipment;
    public MetaData meta;
    public StatisticalData stats;
}

[Serializable]
public class StatisticalData
{
    public IntReactiveProperty mainQuestsCompleted;
    public IntReactiveProperty sideQuestsCompleted;
    public IntReactiveProperty dungeonsCleared;
}

[Serializable]
public class MetaData
{
    // This is only used for compatibility with 0.3.0. This is used to propagate old data
    // Into meta.monumentsVisited, and should not be used for other purposes.
    [HideInInspector]
    public List<CollectionData> chestsCollected = new List<CollectionData>();
    
    // This is a flagged enum of additional bonus content that the player can unlock by meeting some criteria
    public ReactiveProperty<Unlockables> unlocks = new ReactiveProperty<Unlockables>(Unlockables.None);

    // This is the collection of monuments
    public ReactiveCollection<CollectionData> monumentsVisited = new ReactiveCollection<CollectionData>();
    /// <summary>
    /// Visited caves use the same id-plus-timestamp records as monuments; CollectionData.Contains
    /// tests membership by id.
    /// </summary>
    public ReactiveCollection<CollectionData> cavesCompleted = new ReactiveCollection<CollectionData>();
    /// <summary>
    /// Completed quests are stored as id strings only.
    /// </summary>
    public ReactiveCollection<string> questsCompleted = new ReactiveCollection<string>();
}
