// Stand-in for the engine's art assets (engine): Sprite, Texture, RenderTexture, Material and Shader hold their values; nothing is drawn.
// Resources gives blank placeholders of these (a blank sprite or texture is 100 x 100).
namespace UnityEngine
{
	public class Texture : Object
	{
		int m_Width = 100, m_Height = 100;

		internal Texture() { }

		internal Texture(int width, int height) { m_Width = width; m_Height = height; }

		public virtual int width { get { return m_Width; } }

		public virtual int height { get { return m_Height; } }

		public Vector2 texelSize { get { return new Vector2(1f / width, 1f / height); } }
	}

	public enum RenderTextureFormat
	{
		Default = 7,
	}

	// Depth and format change nothing here: nothing is drawn into it.
	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : base(width, height) { }
	}

	public sealed class Sprite : Object
	{
		readonly Rect m_Rect = new Rect(0f, 0f, 100f, 100f);

		internal Sprite() { }

		public Rect rect { get { return m_Rect; } }
	}

	public class Shader : Object
	{
		internal Shader() { }

		// Every shader runs on the stand-in's device.
		public bool isSupported { get { return true; } }
	}

	public class Material : Object
	{
		internal Material() { }

		public Material(Shader shader) { name = shader ? shader.name : ""; }
	}
}
