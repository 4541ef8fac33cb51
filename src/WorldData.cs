/*
 * Holds the current world's id, grid, enemies, chest triggers, skills and quests, the last three
 * keyed by string.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class WorldData
{
    public string currentWorldId;
    public WorldGrid grid = new WorldGrid(25, 15, 100f, 125f);
    public List<Enemy> enemies = new List<Enemy>();
    public Dictionary<string, ChestTrigger> chestTriggers = new Dictionary<string, ChestTrigger>();
    public Dictionary<string, Skill> skills = new Dictionary<string, Skill>();
    /// <summary>
    /// No initializer, so quests stays null until assigned.
    /// </summary>
    public Dictionary<string, Quest> quests;
}
