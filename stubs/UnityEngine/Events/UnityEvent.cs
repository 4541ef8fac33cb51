// Stand-in for UnityEngine.Events (engine): UnityEvent / UnityEvent<T> with runtime listeners, and the UnityAction delegates.
// Runtime listeners are not serialized, so Instantiate does not copy them (as in the engine); Invoke calls a snapshot.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	[Serializable]
	public abstract class UnityEventBase
	{
		List<Delegate> m_Calls;

		internal void Add(Delegate call) { (m_Calls ??= new List<Delegate>()).Add(call); }

		internal void Remove(Delegate call) { if (m_Calls != null) m_Calls.Remove(call); }

		internal Delegate[] Calls() { return m_Calls == null ? Array.Empty<Delegate>() : m_Calls.ToArray(); }

		public void RemoveAllListeners() { if (m_Calls != null) m_Calls.Clear(); }
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { Add(call); }

		public void RemoveListener(UnityAction call) { Remove(call); }

		public void Invoke()
		{
			foreach (var call in Calls())
				((UnityAction)call)();
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { Add(call); }

		public void RemoveListener(UnityAction<T0> call) { Remove(call); }

		public void Invoke(T0 arg0)
		{
			foreach (var call in Calls())
				((UnityAction<T0>)call)(arg0);
		}
	}
}
