using CatQuest.Data.Json;

namespace CatQuest.EventSystem
{
	/// <summary>
	/// Asks the panel system to show a block of message lines.
	/// </summary>
	public struct MessageEvent : IGameStreamEvent
	{
		public enum EventType
		{
			SHOW_MESSAGE
		}

		public EventType type;
		public MMessageBlock block;
	}
}
