// Stand-in for UnityEngine.EventSystems.PointerEventData (uGUI): the data a pointer event carries (no caller reads it).
namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
	}
}
