/// <summary>
/// The kind of a chest: what it looks like, what it costs to open in a shop and whether it needs
/// the GoldChest unlock (Gold).
/// </summary>
public enum ChestType {
	Wood,
	Iron,
	Gold
}

/// <summary>
/// Which set of rewards a chest draws from.
/// </summary>
public enum ChestPool {
	Normal
}
