// Stand-in for UnityEngine.EventSystems.PointerEventData (uGUI): the data a pointer event carries.
namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
		public enum InputButton { Left = 0 }

		public Vector2 position { get; set; }
		public Vector2 pressPosition { get; set; }
		public GameObject pointerEnter { get; set; }
		public GameObject pointerPress { get; set; }
		public InputButton button { get; set; }
		public int clickCount { get; set; }
	}
}
