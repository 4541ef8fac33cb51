// Stand-in for UnityEngine.UI.ScrollRect (uGUI): keeps its content and viewport; callers scroll by moving the content.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour
	{
		[SerializeField] RectTransform m_Content;
		[SerializeField] RectTransform m_Viewport;

		public RectTransform content { get { return m_Content; } set { m_Content = value; } }

		public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
	}
}
