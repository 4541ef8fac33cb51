// Stand-in for UnityEngine.LayerMask (engine): layer bits over a fixed layer table (the engine's built-in layers and the layers the game names).
namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly string[] s_Layers = {
			"Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
			"Terrain", "LandBoundary", "EnemyHitBox", "PlayerMover", "PlayerMoverFlying",
		};

		public static int NameToLayer(string layerName)
		{
			return layerName == null ? -1 : System.Array.IndexOf(s_Layers, layerName);
		}

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (var name in layerNames)
			{
				int layer = NameToLayer(name);
				if (layer != -1)
					mask |= 1 << layer;
			}
			return mask;
		}
	}
}
