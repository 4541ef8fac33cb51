using System;

namespace BehaviourTree
{
	/// <summary>
	/// Runs its action and gives the status the action returns.
	/// </summary>
	public class BTAction : IBTNode
	{
		readonly Func<BTState, BTStatus> m_Action;

		public BTAction(Func<BTState, BTStatus> action) {
			m_Action = action;
		}

		public BTStatus Update(BTState state) {
			return m_Action(state);
		}
	}
}
