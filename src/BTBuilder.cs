using System;
using System.Collections.Generic;
using BehaviourTree;

/// <summary>
/// Builds a behaviour tree by chaining calls: Sequence, Selector and Invert open a node that takes
/// the nodes after it as children until its End; Condition and Do add a leaf to the open node (the
/// name only labels the call). Build gives the first node opened, the root.
/// </summary>
public class BTBuilder
{
	IBTNode m_Root;
	readonly Stack<BTComposite> m_Open = new Stack<BTComposite>();

	public BTBuilder Sequence() {
		return Open(new BTSequence());
	}

	public BTBuilder Selector() {
		return Open(new BTSelector());
	}

	public BTBuilder Invert() {
		return Open(new BTInverter());
	}

	/// <summary>
	/// Closes the node opened last.
	/// </summary>
	public BTBuilder End() {
		m_Open.Pop();
		return this;
	}

	public BTBuilder Condition(string name, Func<BTState, bool> test) {
		Add(new BTCondition(test));
		return this;
	}

	public BTBuilder Do(string name, Func<BTState, BTStatus> action) {
		Add(new BTAction(action));
		return this;
	}

	public IBTNode Build() {
		return m_Root;
	}

	BTBuilder Open(BTComposite node) {
		Add(node);
		m_Open.Push(node);
		return this;
	}

	void Add(IBTNode node) {
		if (m_Open.Count > 0) {
			m_Open.Peek().AddChild(node);
		}
		else if (m_Root == null) {
			m_Root = node;
		}
	}
}
