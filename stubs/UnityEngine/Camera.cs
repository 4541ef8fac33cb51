// Stand-in for UnityEngine.Camera (engine): values are kept, nothing is drawn. Screen and world points map through a
// plain orthographic view centred on the camera's position (rotation and field of view do not change it):
// orthographicSize world units from the centre to the top edge, the width following aspect; the pixel size is the
// target texture's when there is one, else the Screen's. ScreenToWorldPoint and WorldToScreenPoint undo each other.
using UnityEngine.Rendering;

namespace UnityEngine
{
	public enum TransparencySortMode
	{
		Orthographic = 2,
	}

	public class Camera : Behaviour
	{
		[SerializeField] float m_FieldOfView = 60f;
		[SerializeField] float m_OrthographicSize = 5f;
		[SerializeField] RenderTexture m_TargetTexture;
		float m_Aspect = -1f;
		TransparencySortMode m_TransparencySortMode;
		OpaqueSortMode m_OpaqueSortMode;

		public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }

		// Width over height of the view: the pixel size's until set.
		public float aspect
		{
			get { return m_Aspect > 0f ? m_Aspect : (float)pixelWidth / pixelHeight; }
			set { m_Aspect = value; }
		}

		public RenderTexture targetTexture { get { return m_TargetTexture; } set { m_TargetTexture = value; } }

		public TransparencySortMode transparencySortMode { get { return m_TransparencySortMode; } set { m_TransparencySortMode = value; } }

		public OpaqueSortMode opaqueSortMode { get { return m_OpaqueSortMode; } set { m_OpaqueSortMode = value; } }

		int pixelWidth { get { return m_TargetTexture ? m_TargetTexture.width : Screen.width; } }

		int pixelHeight { get { return m_TargetTexture ? m_TargetTexture.height : Screen.height; } }

		// z of a screen point is its distance in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			var c = transform.position;
			return new Vector3(
				c.x + (position.x - pixelWidth * 0.5f) * UnitsPerPixelX(),
				c.y + (position.y - pixelHeight * 0.5f) * UnitsPerPixelY(),
				c.z + position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			var c = transform.position;
			return new Vector3(
				(position.x - c.x) / UnitsPerPixelX() + pixelWidth * 0.5f,
				(position.y - c.y) / UnitsPerPixelY() + pixelHeight * 0.5f,
				position.z - c.z);
		}

		float UnitsPerPixelY() { return 2f * m_OrthographicSize / pixelHeight; }

		float UnitsPerPixelX() { return 2f * m_OrthographicSize * aspect / pixelWidth; }
	}
}
