// Stand-in for UnityEngine.SceneManagement.Scene and LoadSceneMode (engine): a loaded scene by name (scenes have no content here).
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		readonly string m_Name;

		internal Scene(string name) { m_Name = name; }

		public override string ToString() { return m_Name ?? ""; }
	}

	public enum LoadSceneMode
	{
		Single = 0,
		Additive = 1,
	}
}
