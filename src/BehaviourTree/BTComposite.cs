using System.Collections.Generic;

namespace BehaviourTree
{
	/// <summary>
	/// A node with children, which BTBuilder adds in order.
	/// </summary>
	public abstract class BTComposite : IBTNode
	{
		protected readonly List<IBTNode> children = new List<IBTNode>();

		public void AddChild(IBTNode child) {
			children.Add(child);
		}

		public abstract BTStatus Update(BTState state);
	}
}
