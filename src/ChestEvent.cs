/*
 * Game-stream event reporting chest animation, opening or gold-chest-not-unlocked states for a
 * ChestTrigger, carrying a list of Equipment.
 */
using System.Collections.Generic;
using UnityEngine;

public struct ChestEvent : IGameStreamEvent
{
    public enum EventType
    {
        ANIM_START,
        ANIM_END,
        OPEN, 
		OPENED,
		GOLD_CHEST_NOT_UNLOCKED
    }
    public EventType type;
    public ChestTrigger trigger;
    public List<Equipment> equipments;
}
