// Stand-in for UnityEngine.Rect, RectOffset and Resolution (engine): plain value holders.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Rect : IEquatable<Rect>
	{
		float m_XMin, m_YMin, m_Width, m_Height;

		public Rect(float x, float y, float width, float height) { m_XMin = x; m_YMin = y; m_Width = width; m_Height = height; }
		public Rect(Vector2 position, Vector2 size) : this(position.x, position.y, size.x, size.y) { }

		public static Rect zero { get { return new Rect(0f, 0f, 0f, 0f); } }

		public float x { get { return m_XMin; } set { m_XMin = value; } }
		public float y { get { return m_YMin; } set { m_YMin = value; } }
		public float width { get { return m_Width; } set { m_Width = value; } }
		public float height { get { return m_Height; } set { m_Height = value; } }
		public Vector2 position { get { return new Vector2(m_XMin, m_YMin); } set { m_XMin = value.x; m_YMin = value.y; } }
		public Vector2 size { get { return new Vector2(m_Width, m_Height); } set { m_Width = value.x; m_Height = value.y; } }
		public Vector2 center { get { return new Vector2(m_XMin + m_Width / 2f, m_YMin + m_Height / 2f); } }
		public Vector2 min { get { return new Vector2(xMin, yMin); } }
		public Vector2 max { get { return new Vector2(xMax, yMax); } }
		public float xMin { get { return m_XMin; } }
		public float yMin { get { return m_YMin; } }
		public float xMax { get { return m_XMin + m_Width; } }
		public float yMax { get { return m_YMin + m_Height; } }

		public bool Contains(Vector2 p) { return p.x >= xMin && p.x < xMax && p.y >= yMin && p.y < yMax; }

		public static bool operator ==(Rect a, Rect b) { return a.Equals(b); }
		public static bool operator !=(Rect a, Rect b) { return !a.Equals(b); }

		public bool Equals(Rect o) { return m_XMin.Equals(o.m_XMin) && m_YMin.Equals(o.m_YMin) && m_Width.Equals(o.m_Width) && m_Height.Equals(o.m_Height); }
		public override bool Equals(object other) { return other is Rect r && Equals(r); }
		public override int GetHashCode() { return m_XMin.GetHashCode() ^ (m_Width.GetHashCode() << 2) ^ (m_YMin.GetHashCode() >> 2) ^ (m_Height.GetHashCode() >> 1); }
		public override string ToString() { return string.Format("(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height); }
	}

	[Serializable]
	public class RectOffset
	{
		[SerializeField] int m_Left, m_Right, m_Top, m_Bottom;

		public RectOffset() { }
		public RectOffset(int left, int right, int top, int bottom) { m_Left = left; m_Right = right; m_Top = top; m_Bottom = bottom; }

		public int left { get { return m_Left; } set { m_Left = value; } }
		public int right { get { return m_Right; } set { m_Right = value; } }
		public int top { get { return m_Top; } set { m_Top = value; } }
		public int bottom { get { return m_Bottom; } set { m_Bottom = value; } }
		public int horizontal { get { return m_Left + m_Right; } }
		public int vertical { get { return m_Top + m_Bottom; } }
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
		public int refreshRate { get; set; }

		public override string ToString() { return string.Format("{0} x {1} @ {2}Hz", width, height, refreshRate); }
	}
}
