using System;

/// <summary>
/// Bonus content the player unlocks (gameData.player.meta.unlocks); one bit each.
/// </summary>
[Flags]
public enum Unlockables
{
	None = 0,
	Flying = 1 << 0,
	GoldChest = 1 << 1,
	WaterWalking = 1 << 2
}
