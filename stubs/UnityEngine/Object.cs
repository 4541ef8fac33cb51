// Stand-in for UnityEngine.Object (engine): base of engine objects; a destroyed object compares equal to null and is false.
using System;

namespace UnityEngine
{
	public class Object
	{
		static int s_NextInstanceID;

		string m_Name = "";
		int m_InstanceID = ++s_NextInstanceID;
		internal bool m_Destroyed;      // really destroyed: == null from now on
		internal bool m_Dying;          // being torn down (OnDisable/OnDestroy running)
		internal bool m_DestroyQueued;  // Destroy called, waits for the end of the frame

		// Raised once when the object is really destroyed (after OnDestroy). Stand-in plumbing for plug-ins (e.g. UniRx AddTo).
		internal event Action destroyed;

		public string name { get { return GetName(); } set { SetName(value); } }
		internal virtual string GetName() { return m_Name; }
		internal virtual void SetName(string value) { m_Name = value; }

		public HideFlags hideFlags { get; set; }

		// A copied object (Instantiate of an asset) gets its own identity.
		internal void ResetIdentity()
		{
			m_InstanceID = ++s_NextInstanceID;
			m_Destroyed = m_Dying = m_DestroyQueued = false;
			destroyed = null;
		}

		internal static bool IsAlive(Object o) { return !ReferenceEquals(o, null) && !o.m_Destroyed; }

		internal void MarkDestroyed()
		{
			if (m_Destroyed) return;
			m_Destroyed = true;
			Action handler = destroyed;
			destroyed = null;
			if (handler != null)
			{
				try { handler(); }
				catch (Exception e) { Debug.LogException(e, this); }
			}
		}

		public static implicit operator bool(Object exists) { return IsAlive(exists); }

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = ReferenceEquals(x, null), yNull = ReferenceEquals(y, null);
			if (xNull && yNull) return true;
			if (yNull) return x.m_Destroyed;
			if (xNull) return y.m_Destroyed;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (o == null && other != null && !(other is Object)) return false;
			return this == o;
		}

		public override int GetHashCode() { return m_InstanceID; }

		public override string ToString() { return (m_Destroyed ? "null" : name) + " (" + GetType().FullName + ")"; }

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Cloner.Instantiate(original, null, false, false);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return Instantiate(original, parent, false);
		}

		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
		{
			return (T)Cloner.Instantiate(original, parent, true, worldPositionStays);
		}

		// Queued: OnDisable/OnDestroy run at the end of the frame (or after t seconds of scaled time).
		public static void Destroy(Object obj, float t = 0f) { Lifecycle.Destroy(obj, t); }

		public static void DestroyImmediate(Object obj) { Lifecycle.DestroyNow(obj); }

		// Keeps the root object (and its tree) when scenes are unloaded.
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target is Component c ? c.gameObject : null);
			if (go == null) return;
			Transform root = go.transform;
			while (root.parent != null) root = root.parent;
			if (root != go.transform)
			{
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
				return;
			}
			go.m_DontDestroyOnLoad = true;
		}
	}
}
