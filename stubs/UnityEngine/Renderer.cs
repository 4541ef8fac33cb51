// Stand-in for UnityEngine.Renderer, SpriteRenderer and LineRenderer (engine): drawing values are kept; nothing is drawn.
namespace UnityEngine
{
	public class Renderer : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] int m_SortingOrder;
		[SerializeField] string m_SortingLayerName = "Default";
		[SerializeField] Material m_Material;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }

		public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value; } }

		public Material sharedMaterial { get { return m_Material; } set { m_Material = value; } }
	}

	public class SpriteRenderer : Renderer
	{
		[SerializeField] Sprite m_Sprite;
		[SerializeField] Color m_Color = Color.white;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }

		public Color color { get { return m_Color; } set { m_Color = value; } }
	}

	public class LineRenderer : Renderer
	{
		[SerializeField] Vector3[] m_Positions = { Vector3.zero, new Vector3(0f, 0f, 1f) };
		[SerializeField] Color m_StartColor = Color.white;
		[SerializeField] Color m_EndColor = Color.white;

		/// <summary>
		/// Only indices 0 and 1 exist because the array never grows; any other index throws
		/// IndexOutOfRangeException, where the engine logs an out-of-bounds error.
		/// </summary>
		public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }

		public Color startColor { get { return m_StartColor; } set { m_StartColor = value; } }

		public Color endColor { get { return m_EndColor; } set { m_EndColor = value; } }
	}
}
