// Stand-in for UnityEngine.KeyCode (engine): the keys the game and its host use.
namespace UnityEngine
{
	public enum KeyCode
	{
		Return = 13,
		Escape = 27,
		Space = 32,
		Alpha1 = 49,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
	}
}
