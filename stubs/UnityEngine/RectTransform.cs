// Stand-in for UnityEngine.RectTransform (engine): a Transform with anchors, pivot and size; localPosition follows the anchored position.
namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
		Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
		Vector2 m_AnchoredPosition;
		Vector2 m_SizeDelta = new Vector2(100f, 100f);
		Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
		internal float m_Z;

		internal RectTransform() { }

		public Vector2 anchorMin { get { return m_AnchorMin; } set { m_AnchorMin = value; } }
		public Vector2 anchorMax { get { return m_AnchorMax; } set { m_AnchorMax = value; } }
		public Vector2 anchoredPosition { get { return m_AnchoredPosition; } set { m_AnchoredPosition = value; } }
		public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }
		public Vector2 pivot { get { return m_Pivot; } set { m_Pivot = value; } }

		Rect parentRect { get { return m_Parent is RectTransform p ? p.rect : new Rect(0f, 0f, 0f, 0f); } }

		// The rectangle in local space: its size is sizeDelta plus the anchors' share of the parent's size.
		public Rect rect
		{
			get
			{
				Rect p = parentRect;
				float w = m_SizeDelta.x + (m_AnchorMax.x - m_AnchorMin.x) * p.width;
				float h = m_SizeDelta.y + (m_AnchorMax.y - m_AnchorMin.y) * p.height;
				return new Rect(-m_Pivot.x * w, -m_Pivot.y * h, w, h);
			}
		}

		// Where the pivot sits in the parent's space when anchoredPosition is zero.
		Vector2 ReferencePoint()
		{
			Rect p = parentRect;
			float ax = m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x;
			float ay = m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y;
			return new Vector2(p.x + ax * p.width, p.y + ay * p.height);
		}

		public override Vector3 localPosition
		{
			get { Vector2 r = ReferencePoint(); return new Vector3(r.x + m_AnchoredPosition.x, r.y + m_AnchoredPosition.y, m_Z); }
			set { Vector2 r = ReferencePoint(); m_AnchoredPosition = new Vector2(value.x - r.x, value.y - r.y); m_Z = value.z; }
		}
	}
}
