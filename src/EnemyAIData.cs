using UnityEngine;

[System.Serializable]
public class EnemyAIData
{
    public string currentBehaviour;

    public float attackTimeElapsed;
    public float wanderTime;
    public float wanderTimeMin;
    public float wanderTimeMax;
    public float wanderTimeElapsed;
    public bool hasSensedPlayer;
    /// <summary>
    /// Indexed the same as the player's skill slots, so its length should match theirs.
    /// </summary>
    public float[] castTimers;    // corresponds to each skill slot in the player
}
