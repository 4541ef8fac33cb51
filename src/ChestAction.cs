/*
 * Game-stream event pairing a chest action type with the ChestTrigger it applies to.
 */
using UnityEngine;

public struct ChestAction : IGameStreamEvent
{
    public enum ActionType
    {
        INSPECT,
        OPEN,
        KEEP,
        PURCHASE,
        CONFIRM_PURCHASE
    }
    public ActionType type;
    public ChestTrigger trigger;
}
