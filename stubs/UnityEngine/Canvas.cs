// Stand-in for UnityEngine.Canvas and CanvasGroup (engine): values are kept, nothing is drawn.
// A CanvasGroup whose interactable is false makes the Selectables under it not interactable, as in the engine.
namespace UnityEngine
{
	public class Canvas : Behaviour
	{
		[SerializeField] Camera m_Camera;

		public Camera worldCamera { get { return m_Camera; } set { m_Camera = value; } }

		// The engine runs pending layout and graphic rebuilds here. The stand-in defers none (values apply when set),
		// so nothing is pending.
		public static void ForceUpdateCanvases() { }
	}

	public class CanvasGroup : Behaviour
	{
		[SerializeField] float m_Alpha = 1f;
		[SerializeField] bool m_Interactable = true;
		[SerializeField] bool m_BlocksRaycasts = true;

		public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }

		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

		public bool blocksRaycasts { get { return m_BlocksRaycasts; } set { m_BlocksRaycasts = value; } }
	}
}
