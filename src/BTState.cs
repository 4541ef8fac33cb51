/// <summary>
/// Handed to every node of a behaviour tree on each tick and on to its conditions and actions.
/// It holds nothing itself: a tree's conditions and actions keep their state in what they capture.
/// </summary>
public class BTState
{
}
