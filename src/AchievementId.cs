/*
 * Names each achievement by an explicit integer, so the numbers rather than declaration order
 * identify entries.
 */
using UnityEngine;
using DG.Tweening;

public enum AchievementId
{
    MewLevelOne = 8,
    MewNineLives = 10,
    MewNakedCat = 9,
    MewTheOldMaster = 12,
    MewStrongerEnemies = 11,
    MewFurryArmored = 7,
    Level99 = 0,
    ClearAllDungeons = 1,
    CompleteAllMQ = 2,
    CompleteAllSQ = 3,
    ObtainedAllSkills = 4,
    ObtainedAllEquipments = 5,
    VisitedAllMonuments = 6,
    /// <summary>
    /// Equals the number of ids, 0 through 12.
    /// </summary>
    Count = 13,
}
