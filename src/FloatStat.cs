using System;

/// <summary>
/// A float stat kept in game data (PlayerWorldMapData, EnemyWorldMapData, Stats); see Stat.
/// </summary>
[Serializable]
public class FloatStat : Stat<float>
{
	// For the serializer, which fills a null [Serializable] field with a parameterless instance.
	FloatStat() : this(0, float.MinValue, float.MaxValue) { }

	public FloatStat(float value, float min, float max) : base(value, min, max) { }
}
