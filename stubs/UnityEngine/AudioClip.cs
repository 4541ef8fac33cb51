// Stand-in for UnityEngine.AudioClip (engine): a blank clip asset that Resources gives by path; nothing is heard.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		internal AudioClip() { }
	}
}
