/// <summary>
/// A combat entity's stats, each the live stat from its game data (so Value includes gear).
/// </summary>
public class Stats
{
	public IntStat health;
	public IntStat defence;
	public IntStat attack;
	public IntStat magic;
	public FloatStat moveSpeed;
	public IntStat increasedAttackSpeed;
	public IntStat physicalResistance;
	public IntStat magicResistance;
	public FloatStat size;
	public IntStat physicalBuff;
	public IntStat magicalBuff;
}
