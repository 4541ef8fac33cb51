// Stand-in for UnityEngine.Rendering.OpaqueSortMode (engine): kept by Camera; nothing is drawn.
namespace UnityEngine.Rendering
{
	public enum OpaqueSortMode
	{
		FrontToBack = 1,
	}
}
