using System;

/// <summary>
/// The replay mode's modifiers: None and one bit each, bits 0 to 4 in this order, which the
/// manager's icon, name and description arrays follow.
/// </summary>
[Flags]
public enum MewGameModifiers
{
	None = 0,
	FurryArmored = 1 << 0,
	LevelOne = 1 << 1,
	NakedCat = 1 << 2,
	NineLives = 1 << 3,
	StrongerEnemies = 1 << 4
}
