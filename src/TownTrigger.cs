/// <summary>
/// A GameTrigger subclass that adds no members of its own.
/// </summary>
public class TownTrigger : GameTrigger {
}
