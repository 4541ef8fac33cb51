/// <summary>
/// Shows a message when used; a monument is inspected, anything else is talked to.
/// </summary>
public class MessageTrigger : GameTrigger {
	public MetaType metaType;
}
