/// <summary>
/// A cave entrance; caveId is the name of the cave's scene.
/// </summary>
public class CaveTrigger : GameTrigger {
	public string caveId;
}
