// Stand-in for UnityEngine.YieldInstruction, Coroutine, WaitForSeconds, AsyncOperation and ResourceRequest (engine)
// and the coroutine runner the frame loop drives.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_Owner;
		internal readonly IEnumerator m_Routine;
		internal bool m_Done;
		internal object m_Wait;         // what the routine yielded last
		internal int m_YieldFrame;      // frame of that yield
		internal float m_WaitUntil;     // WaitForSeconds: scaled time to reach

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { m_Owner = owner; m_Routine = routine; }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	// Host plumbing for the stand-ins that make operations (Resources.LoadAsync, SceneManager.LoadSceneAsync):
	//  - every AsyncOperation made is pending until finished;
	//  - `step`, if set, is called once per frame by the frame loop (before coroutines) while pending; returning true
	//    finishes the operation (isDone, progress 1). It can set `progress` as it goes and read
	//    `allowSceneActivation`;
	//  - `Finish()` (or setting isDone = true) finishes it at once from anywhere.
	public class AsyncOperation : YieldInstruction
	{
		static readonly List<AsyncOperation> s_Pending = new List<AsyncOperation>();

		internal Func<bool> step;

		internal AsyncOperation() { allowSceneActivation = true; s_Pending.Add(this); }

		bool m_IsDone;

		// Setting it true finishes the operation (same as Finish()).
		public bool isDone { get { return m_IsDone; } internal set { if (value) Finish(); else m_IsDone = false; } }
		public float progress { get; internal set; }
		public bool allowSceneActivation { get; set; }

		internal void Finish()
		{
			if (m_IsDone) return;
			s_Pending.Remove(this);
			progress = 1f;
			m_IsDone = true;
		}

		internal static void StepAll()
		{
			foreach (AsyncOperation op in s_Pending.ToArray())
			{
				if (op.isDone || op.step == null) continue;
				bool done;
				try { done = op.step(); }
				catch (Exception e) { Debug.LogException(e); done = true; }
				if (done) op.Finish();
			}
		}

		internal static void Reset() { s_Pending.Clear(); }
	}

	// The Resources stand-in sets asset (before or when it finishes the request).
	public class ResourceRequest : AsyncOperation
	{
		internal ResourceRequest() { }

		public Object asset { get; internal set; }
	}

	// Steps coroutines: the first step runs inside StartCoroutine, later ones in the frame loop once what they
	// yielded is over (null: next frame; WaitForSeconds: scaled time; Coroutine or IEnumerator: the nested one ends;
	// AsyncOperation: isDone).
	internal static class CoroutineRunner
	{
		static readonly List<Coroutine> s_All = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine(owner, routine);
			s_All.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			bool more;
			try { more = co.m_Routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e, co.m_Owner); more = false; }
			if (co.m_Done) return;
			if (!more) { co.m_Done = true; return; }
			object y = co.m_Routine.Current;
			co.m_YieldFrame = Time.frameCount;
			if (y is WaitForSeconds w) co.m_WaitUntil = Time.time + w.m_Seconds;
			else if (y is IEnumerator nested) y = co.m_Owner.m_GameObject.isLive ? Start(co.m_Owner, nested) : null;
			co.m_Wait = y;
		}

		static bool Ready(Coroutine co)
		{
			switch (co.m_Wait)
			{
				case Coroutine nested: return nested.m_Done;
				case AsyncOperation op: return op.isDone;
				case WaitForSeconds _: return Time.frameCount > co.m_YieldFrame && Time.time >= co.m_WaitUntil;
				default: return Time.frameCount > co.m_YieldFrame;
			}
		}

		internal static void Tick()
		{
			foreach (Coroutine co in s_All.ToArray())
			{
				if (co.m_Done) continue;
				if (!Object.IsAlive(co.m_Owner) || !co.m_Owner.m_GameObject.isLive) { co.m_Done = true; continue; }
				if (Ready(co)) Resume(co);
			}
			s_All.RemoveAll(c => c.m_Done);
		}

		// A routine that waited on a nested one goes on in the frame the nested one ends.
		static void Resume(Coroutine co)
		{
			Step(co);
			if (!co.m_Done) return;
			foreach (Coroutine parent in s_All.ToArray())
				if (!parent.m_Done && parent.m_Wait == co) Resume(parent);
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (Coroutine co in s_All)
				if (ReferenceEquals(co.m_Owner, owner)) co.m_Done = true;
		}

		internal static void Reset() { s_All.Clear(); }
	}
}
