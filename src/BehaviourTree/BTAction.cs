using System;

namespace BehaviourTree
{
	/// <summary>
	/// Runs its action and gives the status the action returns.
	/// </summary>
	public class BTAction : IBTNode
	{
		public readonly string name;
		readonly Func<BTState, BTStatus> m_Action;

		public BTAction(string name, Func<BTState, BTStatus> action) {
			this.name = name;
			m_Action = action;
		}

		public BTStatus Update(BTState state) {
			return m_Action(state);
		}
	}
}
