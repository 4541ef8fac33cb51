// Stand-in for UnityEngine.EventSystems.BaseEventData and PointerEventData (uGUI): the data a pointer event carries.
namespace UnityEngine.EventSystems
{
	public abstract class AbstractEventData
	{
		protected bool m_Used;
		public virtual void Reset() { m_Used = false; }
		public virtual void Use() { m_Used = true; }
		public virtual bool used { get { return m_Used; } }
	}

	public class BaseEventData : AbstractEventData
	{
		public BaseEventData() { }
		public GameObject selectedObject { get; set; }
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left = 0, Right = 1, Middle = 2 }

		public PointerEventData() { }

		public int pointerId { get; set; } = -1;
		public Vector2 position { get; set; }
		public Vector2 pressPosition { get; set; }
		public GameObject pointerEnter { get; set; }
		public GameObject pointerPress { get; set; }
		public InputButton button { get; set; }
		public int clickCount { get; set; }
		public bool eligibleForClick { get; set; } = true;
	}
}
