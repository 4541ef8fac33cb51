// Stand-in for the uGUI layout components (UnityEngine.UI): LayoutGroup, VerticalLayoutGroup and LayoutElement keep
// their settings; the stand-in does not arrange children (sizes and positions are what was set).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class LayoutGroup : UIBehaviour
	{
		[SerializeField] protected RectOffset m_Padding = new RectOffset();

		public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }
	}

	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
	}

	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
	}

	public class LayoutElement : UIBehaviour
	{
		[SerializeField] float m_PreferredWidth = -1f;
		[SerializeField] float m_PreferredHeight = -1f;

		public virtual float preferredWidth { get { return m_PreferredWidth; } set { m_PreferredWidth = value; } }

		public virtual float preferredHeight { get { return m_PreferredHeight; } set { m_PreferredHeight = value; } }
	}
}
