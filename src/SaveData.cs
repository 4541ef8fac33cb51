/*
 * Holds id-and-timestamp records with a linear lookup by id, and the player's equipment: obtained
 * items keyed by int id plus three equipped slots.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniRx;

[Serializable]
public class CollectionData
{
    public string id;
    public DateTime timestamp;

    public static bool Contains(ref ReactiveCollection<CollectionData> list, string id)
    {
        // Returns true on the first matching id; an empty list returns false.
        foreach (var item in list)
        {
            if (item.id == id)
                return true;
        }

        return false;
    }
}

[Serializable]
public class EquipmentData
{
    public ReactiveDictionary<int, Equipment> obtained = new ReactiveDictionary<int, Equipment>(new Dictionary<int, Equipment>());

    // lists the items equipped in each slot
    // -1 means no item equipped
    [HideInInspector]
    public int[] equipped = { -1, -1, -1 };
}
