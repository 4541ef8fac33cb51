// Stand-in for ProCamera2D (Com.LuisPedroFonseca.ProCamera2D): the camera rig's instance and offset; nothing moves a camera here.
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
	public class ProCamera2D : MonoBehaviour
	{
		static ProCamera2D instance;

		public Vector2 OverallOffset;

		// The one in the scene, or a new one on its own GameObject when there is none.
		public static ProCamera2D Instance
		{
			get
			{
				if (instance == null)
					new GameObject("ProCamera2D").AddComponent<ProCamera2D>();
				return instance;
			}
		}

		void Awake()
		{
			instance = this;
		}
	}
}
