// Stand-in for UnityEngine.Rendering.OpaqueSortMode (engine): kept by Camera; nothing is drawn.
namespace UnityEngine.Rendering
{
	public enum OpaqueSortMode
	{
		Default = 0,
		FrontToBack = 1,
		NoDistanceSort = 2,
	}
}
