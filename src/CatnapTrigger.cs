/// <summary>
/// A GameTrigger kind that adds no data, only its own type.
/// </summary>
public class CatnapTrigger : GameTrigger {
}
