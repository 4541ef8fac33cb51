/// <summary>
/// What a message trigger stands for: None for a character to talk to, Monument for a landmark to
/// inspect.
/// </summary>
public enum MetaType {
	None,
	Monument
}
