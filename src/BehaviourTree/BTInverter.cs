namespace BehaviourTree
{
	/// <summary>
	/// Turns its child's success into failure and failure into success; running stays running.
	/// Only the first child is ticked.
	/// </summary>
	public class BTInverter : BTComposite
	{
		public override BTStatus Update(BTState state) {
			BTStatus status = children[0].Update(state);
			if (status == BTStatus.Success) {
				return BTStatus.Failure;
			}
			if (status == BTStatus.Failure) {
				return BTStatus.Success;
			}
			return status;
		}
	}
}
