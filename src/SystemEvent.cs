/// <summary>
/// Game-wide state changes: resets, scene activation, modal and confirmation windows.
/// </summary>
public struct SystemEvent : IGameStreamEvent
{
	public enum EventType
	{
		RESET,
		LATE_RESET,
		SCENE_ACTIVATED,
		MODAL_WINDOW_OPENED,
		MODAL_WINDOW_CLOSED,
		CONFIRMATION_WINDOW_OPENED,
		CONFIRMATION_WINDOW_CLOSED,
		UPDATE_WORLD_UI
	}

	/// <summary>
	/// A struct, so an event sent without info reads an empty questId.
	/// </summary>
	public struct EventInfo
	{
		/// <summary>
		/// The quest to start once the scene is activated; empty for the default one.
		/// </summary>
		public string questId;
	}

	public EventType type;
	public EventInfo info;
}
