using System;

/// <summary>
/// Lines shown one after another in the message panel; a block needs at least one line.
/// </summary>
[Serializable]
public class MessageBlock {
	public string[] lines;
}
