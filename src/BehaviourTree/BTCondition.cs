using System;

namespace BehaviourTree
{
	/// <summary>
	/// Succeeds when its test is true, else fails.
	/// </summary>
	public class BTCondition : IBTNode
	{
		readonly Func<BTState, bool> m_Test;

		public BTCondition(Func<BTState, bool> test) {
			m_Test = test;
		}

		public BTStatus Update(BTState state) {
			return m_Test(state) ? BTStatus.Success : BTStatus.Failure;
		}
	}
}
