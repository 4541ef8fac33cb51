// Stand-in for UnityEngine.UI.Graphic, MaskableGraphic and ICanvasElement (uGUI): a UI graphic's values are kept; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public interface ICanvasElement { }

	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour, ICanvasElement
	{
		[SerializeField] protected Material m_Material;
		[SerializeField] Color m_Color = Color.white;
		[SerializeField] bool m_RaycastTarget = true;

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }

		/// <summary>
		/// Gives null when no material is set, where uGUI falls back to the graphic's default
		/// material.
		/// </summary>
		public virtual Material material { get { return m_Material; } set { m_Material = value; } }

		public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }

		public RectTransform rectTransform { get { return GetComponent<RectTransform>(); } }
	}

	public abstract class MaskableGraphic : Graphic
	{
	}
}
