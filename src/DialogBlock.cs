using System;

/// <summary>
/// A conversation: each speaker says its lines in order, on its side of the dialogue panel, before
/// the next speaker starts.
/// </summary>
[Serializable]
public class DialogBlock {
	[Serializable]
	public class Speaker {
		public enum Side {
			Left,
			Right
		}

		/// <summary>
		/// NPC id, looked up in NPCManager for the portrait.
		/// </summary>
		public string name;
		public Side side;
		public string[] lines;
	}

	public Speaker[] speakers;
}
