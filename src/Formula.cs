/*
 * Static numeric helpers for level curves, drops, combat factors, sprite sort order and volume.
 * Most are pure; SortRenderers and UpdateRendererMaterial change the renderers passed in, and the
 * latter takes its material from Game.instance. GetAttackInterval builds on GetAttackSpeed, which
 * builds on GetAttackSpeedMultiplier.
 */
using UnityEngine;

public class Formula
{
    /// <summary>
    /// Truncates before multiplying: level 3 gives 9 * 5 = 45.
    /// </summary>
    public static int GetEquipmentExpToNextLevel(int currentLevel)
    {
        return (int)Mathf.Pow(currentLevel, 2) * 5;
    }

    public static int GetEffectValue(int baseValue, int level, float growthMultiplier)
    {
        return baseValue + Mathf.FloorToInt((baseValue * (level - 1) * growthMultiplier));
    }

    public static int ExpToNextLevel(int currentLevel)
    {
        // Level 4 gives 4^1.5 * 50 = 400; MewExpToNextLevel halves the factor to 25 on the same
        // curve, giving 200.
        return Mathf.FloorToInt(Mathf.Pow(currentLevel, 1.5f) * 50);
    }

    public static int MewExpToNextLevel(int currentLevel)
    {
        return Mathf.FloorToInt(Mathf.Pow(currentLevel, 1.5f) * 25);
    }

    public static int GetExpDropAmount(int currentLevel, int baseDropAmount, float multiplier)
    {
        return Mathf.FloorToInt(Mathf.Pow(currentLevel, multiplier) * baseDropAmount);
    }

    public static int GetGoldDropAmount(int currentLevel, int baseDropAmount)
    {
        // Steps every ten levels: level 15 gives ceil(1.5) = 2 times the base, level 10 gives 1.
        return Mathf.CeilToInt(currentLevel / 10.0f) * baseDropAmount;
    }

    public static float GetAttackSpeedMultiplier(CombatData data)
    {
        // Percent points to a factor: base 100 plus increased 50 gives 1.5.
        return (data.baseAttackSpeed.Value + data.increasedAttackSpeed.Value) * 0.01f;
    }

    public static float GetMoveSpeedMultiplier(FloatStat ms)
    {
        // A zero base would divide by zero, so it counts as no change.
        if (ms.baseValue == 0)
            return 1f;

        return ms.Value / ms.baseValue;
    }

    public static float GetAttackSpeed(CombatData data)
    {
        return (GetAttackSpeedMultiplier(data) / data.baseAttackTime.Value);
    }

    public static float GetAttackInterval(CombatData data)
    {
        return 1 / GetAttackSpeed(data);
    }

    public static int GetStatValue(int baseValue, float multiplier, int level)
    {
        if (level <= 1)
            return baseValue;

        // after each 10 levels, reduce multiplier by 1% down to a minimum of 1%
        float growth = Mathf.Max(0.01f, multiplier - 0.01f * ((level - 1) / 10));

        // Recurses once per level above 1, always with the original multiplier. Growth loses 0.01
        // per full ten levels past the first, never below 0.01. Base 10, multiplier 0.1: level 2
        // is ceil(11) = 11, level 3 is ceil(12.1) = 13; negative bases floor, so -10 grows to -11.
        return baseValue > 0 ?
            Mathf.CeilToInt((1 + growth) * GetStatValue(baseValue, multiplier, level - 1)) :
            Mathf.FloorToInt((1 + growth) * GetStatValue(baseValue, multiplier, level - 1));
    }

    public static int GetSortingOrder(float y)
    {
        // Higher y gives a lower order, so sprites further up draw behind: y 1.25 gives -125.
        return (int)(y * -100);
    }

    public static void SortRenderers(SpriteRenderer[] renderers, Vector3 position, int offset = 0)
    {
        var order = GetSortingOrder(position.y);
        foreach (var renderer in renderers)
        {
            renderer.sortingOrder = order + offset;
        }
    }

    public static float GetTellCircleScaleFactor(float attackRange)
    {
        return attackRange / 0.5f;
    }

    public static float GetDamageResist(int resistance)
    {
        // Equals (100 - resistance) / 100: resistance 25 gives 0.75.
        return (200 - (resistance + 100)) / 100.0f;
    }

    public static float GetDamageBuff(int buff)
    {
        return (buff + 100) * 0.01f;
    }

    public static void UpdateRendererMaterial(ref SpriteRenderer[] renderers)
    {
        for (int i = 0; i < renderers.Length; ++i)
        {
            var renderer = renderers[i];
            renderer.sharedMaterial = Game.instance.staticGameData.values.materials.enemyBodySpriteMaterial;
            renderer.color = new Color(0f, 0f, 0f, renderer.color.a);
        }
    }

    /// <summary>
    /// maxDefence / 100 is integer division: 250 gives a divisor of 1.2, and 25 / 1.2 = 20.8 rounds
    /// to 21; the result is at least 1.
    /// </summary>
    public static int GetDefenceRegenRate(int maxDefence)
    {
        // Apply a multiplier based on defence
        float skillMultiplier = 1f + (maxDefence / 100) * 0.10f;

        // all defence regen is a base 10%
        return Mathf.Max(1, Mathf.RoundToInt(0.1f * maxDefence / skillMultiplier));
    }

    public static int GetSkillUpgradeCost(int baseValue, int growthValue, int level)
    {
        return baseValue + ((level - 1) * growthValue);
    }

    public static int GetSkillEffectValue(int value, int valuePerLevel, int level)
    {
        return value + (valuePerLevel * (level - 1));
    }

    public static float LinearToDecibel(float t, float rate = 20f)
    {
        // Log10 of zero is negative infinity, so near-zero input clamps to -144; 0.5 gives about
        // -6.02 at the default rate.
        if (t < float.Epsilon)
        {
            return -144.0f;
        }
        else
        {
            return Mathf.Log10(t) * rate;
        }
    }
}
