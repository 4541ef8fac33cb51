// Stand-in for UnityEngine.MonoBehaviour (engine): the base of scripts; messages are found by name (see Lifecycle) and coroutines run in the frame loop.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		// Runs the routine at once up to its first yield, then once per frame (see CoroutineRunner).
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) return null;
			if (m_GameObject == null || !m_GameObject.isLive)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return CoroutineRunner.Start(this, routine);
		}
	}
}
