/*
 * Groups an enemy's state into bio, combat, world map and AI parts; the world map values are UniRx
 * reactive properties, so observers can follow position and movement. EnemyDropData is a separate
 * gold-and-xp pair.
 */
using System;
using UnityEngine;
using UniRx;

[Serializable]
public class EnemyWorldMapData
{
    public Vector3ReactiveProperty lastPosition;
    public Vector3ReactiveProperty position;
    public Vector3ReactiveProperty facing;
    public FloatStat moveSpeed;
    public BoolReactiveProperty isMoving;
}

[Serializable]
public class EnemyBioData
{
    public int level;
}

[Serializable]
public class EnemyDropData
{
    public IntReactiveProperty gold;
    public IntReactiveProperty xp;
}

[Serializable]
public class EnemyData
{
    public EnemyBioData bio;
    public CombatData combat;
    public EnemyWorldMapData worldmap;
    public EnemyAIData ai;
}
