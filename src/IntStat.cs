using System;

/// <summary>
/// An int stat kept in game data (CombatData, Stats); see Stat.
/// </summary>
[Serializable]
public class IntStat : Stat<int>
{
	// For the serializer, which fills a null [Serializable] field with a parameterless instance.
	IntStat() : this(0, int.MinValue, int.MaxValue) { }

	public IntStat(int value, int min, int max) : base(value, min, max) { }
}
