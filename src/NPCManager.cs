/*
 * Builds one inactive instance per NPC prefab at startup, parented under the GUI panel system, and
 * hands them out by id.
 */
using System.Collections.Generic;
using UnityEngine;

public class NPCManager : MonoBehaviour
{
    [SerializeField]
    private string[] ids;

    [SerializeField]
    private GameObject[] prefabs;

    private Dictionary<string, GameObject> npcObjects = new Dictionary<string, GameObject>();

    void Awake()
    {
        // ids and prefabs pair by index, and the loop runs over ids; a duplicate id makes
        // Dictionary.Add throw.
        var length = ids.Length;
        for (int i = 0; i < length; ++i)
        {
            var go = Instantiate(prefabs[i]);
            go.SetActive(false);
            go.transform.SetParent(Game.instance.guiSystem.panelSystem.transform, false);
            npcObjects.Add(ids[i], go);
        }

        // free up some memory
        ids = null;
    }

    public GameObject GetNPC(string id)
    {
        if (npcObjects.TryGetValue(id, out var npcObject))
        {
            // Returns the same instance on every call, reactivated each time; unknown ids log an
            // error and return null.
            npcObject.SetActive(true);
            return npcObject;
        }

        Debug.LogErrorFormat("NPCManager::GetNPC - npc id {0} not found", id);

        return null;
    }
}
