/// <summary>
/// A chest the player can act on in the world; type sets its kind.
/// </summary>
public class ChestTrigger : GameTrigger {
	public ChestType type;
}
