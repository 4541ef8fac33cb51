using System;

namespace BehaviourTree
{
	/// <summary>
	/// Succeeds when its test is true, else fails.
	/// </summary>
	public class BTCondition : IBTNode
	{
		public readonly string name;
		readonly Func<BTState, bool> m_Test;

		public BTCondition(string name, Func<BTState, bool> test) {
			this.name = name;
			m_Test = test;
		}

		public BTStatus Update(BTState state) {
			return m_Test(state) ? BTStatus.Success : BTStatus.Failure;
		}
	}
}
