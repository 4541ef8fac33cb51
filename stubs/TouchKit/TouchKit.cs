// Stand-in for Prime31 TouchKit (Prime31.TouchKit): the touch manager's instance, switched on and off through enabled.
using UnityEngine;

namespace Prime31.TouchKit
{
	public class TouchKit : MonoBehaviour
	{
		static TouchKit _instance;

		// Created on first use and kept across scenes, as TouchKit does.
		public static TouchKit instance
		{
			get
			{
				if (_instance == null)
				{
					var obj = new GameObject("TouchKit");
					_instance = obj.AddComponent<TouchKit>();
					DontDestroyOnLoad(obj);
				}
				return _instance;
			}
		}
	}
}
