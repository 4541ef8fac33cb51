/// <summary>
/// An altar where the skill of that id is bought or upgraded.
/// </summary>
public class ArcaneAltarTrigger : GameTrigger {
	public string skillId;
}
