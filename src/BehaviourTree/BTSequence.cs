namespace BehaviourTree
{
	/// <summary>
	/// Ticks its children in order while they succeed: fails or runs at the first child that does,
	/// and succeeds when all succeed (or it has none).
	/// </summary>
	public class BTSequence : BTComposite
	{
		public override BTStatus Update(BTState state) {
			for (int i = 0; i < children.Count; i++) {
				BTStatus status = children[i].Update(state);
				if (status != BTStatus.Success) {
					return status;
				}
			}
			return BTStatus.Success;
		}
	}
}
