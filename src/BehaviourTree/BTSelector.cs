namespace BehaviourTree
{
	/// <summary>
	/// Ticks its children in order until one does not fail: succeeds or runs with that child, and
	/// fails when all fail (or it has none).
	/// </summary>
	public class BTSelector : BTComposite
	{
		public override BTStatus Update(BTState state) {
			for (int i = 0; i < children.Count; i++) {
				BTStatus status = children[i].Update(state);
				if (status != BTStatus.Failure) {
					return status;
				}
			}
			return BTStatus.Failure;
		}
	}
}
