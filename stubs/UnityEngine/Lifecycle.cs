// Stand-in for the engine's script lifecycle (engine internals): Awake/OnEnable/Start/Update/.../OnDisable/OnDestroy,
// found by name through reflection at any access level, and the end-of-frame destroy queue.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Lifecycle
	{
		static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();

		// MonoBehaviours whose OnEnable ran (in enabling order): the ones Update/LateUpdate/FixedUpdate reach.
		internal static readonly List<MonoBehaviour> s_Enabled = new List<MonoBehaviour>();
		static readonly List<Component> s_StartQueue = new List<Component>();
		static readonly List<Object> s_DestroyQueue = new List<Object>();
		static readonly List<KeyValuePair<Object, float>> s_Delayed = new List<KeyValuePair<Object, float>>();

		internal static MethodInfo Find(Type type, string name, int argc)
		{
			var key = (type, name, argc);
			if (s_Methods.TryGetValue(key, out MethodInfo found)) return found;
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(flags))
					if (m.Name == name && m.GetParameters().Length == argc && !m.IsGenericMethodDefinition) { found = m; break; }
				if (found != null) break;
			}
			s_Methods[key] = found;
			return found;
		}

		// Calls the message if the object's class declares it; an exception is reported through Debug.LogException.
		internal static bool Send(Object target, string name, params object[] args)
		{
			MethodInfo m = Find(target.GetType(), name, args.Length);
			if (m == null && args.Length == 1) { m = Find(target.GetType(), name, 0); args = new object[0]; }
			if (m == null) return false;
			try
			{
				object result = m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
				// Any message that returns IEnumerator is started as a coroutine here, Update and
				// LateUpdate included, whereas Unity reports an error for messages such as Update
				// that cannot be coroutines.
				if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
			}
			catch (Exception e) { Debug.LogException(e, target); }
			return true;
		}

		// Brings one component's Awake/OnEnable/OnDisable state in line with its object's activation and enabled flag.
		internal static void Refresh(Component c)
		{
			GameObject go = c.m_GameObject;
			if (c.m_Destroyed || c.m_Dying || go == null) return;
			bool live = go.isLive;
			bool mb = c is MonoBehaviour;
			if (live && !c.m_Awoken)
			{
				c.m_Awoken = true;
				if (mb) Send(c, "Awake");
				if (c.m_Destroyed || c.m_Dying) return;
				live = go.isLive;
			}
			bool want = live && (!(c is Behaviour b) || b.enabled);
			if (want && !c.m_EnabledState)
			{
				c.m_EnabledState = true;
				if (mb)
				{
					s_Enabled.Add((MonoBehaviour)c);
					if (!c.m_Started) s_StartQueue.Add(c);
					Send(c, "OnEnable");
				}
			}
			else if (!want && c.m_EnabledState)
			{
				c.m_EnabledState = false;
				if (mb)
				{
					s_Enabled.Remove((MonoBehaviour)c);
					Send(c, "OnDisable");
				}
			}
			if (mb && !live) CoroutineRunner.StopAll((MonoBehaviour)c);
		}

		internal static void RefreshTree(GameObject go)
		{
			if (go == null || go.m_Destroyed) return;
			foreach (Component c in go.m_Components.ToArray()) Refresh(c);
			foreach (Transform child in go.m_Transform.m_Children.ToArray()) RefreshTree(child.m_GameObject);
		}

		// Start for every enabled script that has not started yet (scripts enabled by a Start also start now).
		internal static void RunStarts()
		{
			while (s_StartQueue.Count > 0)
			{
				Component[] batch = s_StartQueue.ToArray();
				s_StartQueue.Clear();
				foreach (Component c in batch)
				{
					if (c.m_Started || c.m_Destroyed || !c.m_EnabledState) continue;
					c.m_Started = true;
					Send(c, "Start");
				}
			}
		}

		// Update, LateUpdate or FixedUpdate on every enabled, started script.
		internal static void Broadcast(string message)
		{
			// Scripts get Update, LateUpdate and FixedUpdate in the order they were enabled; no
			// Script Execution Order settings are applied, as Unity would apply them.
			foreach (MonoBehaviour mb in s_Enabled.ToArray())
				if (mb.m_EnabledState && mb.m_Started && !mb.m_Destroyed) Send(mb, message);
		}

		// OnApplicationFocus / OnApplicationQuit: every enabled script.
		internal static void BroadcastAll(string message, params object[] args)
		{
			foreach (MonoBehaviour mb in s_Enabled.ToArray())
				if (mb.m_EnabledState && !mb.m_Destroyed) Send(mb, message, args);
		}

		internal static void Destroy(Object obj, float t)
		{
			if (!Object.IsAlive(obj)) return;
			if (t > 0f) { s_Delayed.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); return; }
			if (obj.m_DestroyQueued) return;
			obj.m_DestroyQueued = true;
			s_DestroyQueue.Add(obj);
		}

		// End of frame: delayed destroys that are due, then everything queued.
		internal static void ProcessDestroys()
		{
			for (int i = s_Delayed.Count - 1; i >= 0; i--)
				if (Time.time >= s_Delayed[i].Value)
				{
					Object o = s_Delayed[i].Key;
					s_Delayed.RemoveAt(i);
					Destroy(o, 0f);
				}
			while (s_DestroyQueue.Count > 0)
			{
				Object[] batch = s_DestroyQueue.ToArray();
				s_DestroyQueue.Clear();
				foreach (Object o in batch) DestroyNow(o);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (!Object.IsAlive(obj) || obj.m_Dying) return;
			if (obj is GameObject go) { DestroyGameObject(go); return; }
			if (obj is Transform)
			{
				obj.m_DestroyQueued = false;
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
				return;
			}
			if (obj is Component c)
			{
				c.m_Dying = true;
				Disable(c);
				if (c is MonoBehaviour mb)
				{
					CoroutineRunner.StopAll(mb);
					if (c.m_Awoken) Send(c, "OnDestroy");
				}
				if (c.m_GameObject != null) c.m_GameObject.m_Components.Remove(c);
				c.MarkDestroyed();
				return;
			}
			obj.m_Dying = true;
			if (obj is ScriptableObject)
			{
				Send(obj, "OnDisable");
				Send(obj, "OnDestroy");
			}
			obj.MarkDestroyed();
		}

		static void Disable(Component c)
		{
			if (!c.m_EnabledState) return;
			c.m_EnabledState = false;
			if (c is MonoBehaviour mb)
			{
				s_Enabled.Remove(mb);
				Send(c, "OnDisable");
			}
		}

		// The whole tree: OnDisable on every enabled script, then OnDestroy on every awoken one, then unlinked and marked destroyed.
		static void DestroyGameObject(GameObject root)
		{
			List<GameObject> tree = new List<GameObject>();
			Gather(root, tree);
			foreach (GameObject go in tree) go.m_Dying = true;
			foreach (GameObject go in tree)
				foreach (Component c in go.m_Components.ToArray()) Disable(c);
			foreach (GameObject go in tree)
				foreach (Component c in go.m_Components.ToArray())
				{
					c.m_Dying = true;
					if (c is MonoBehaviour mb)
					{
						CoroutineRunner.StopAll(mb);
						if (c.m_Awoken) Send(c, "OnDestroy");
					}
				}
			Transform rt = root.m_Transform;
			if (rt.m_Parent != null) rt.m_Parent.m_Children.Remove(rt);
			rt.m_Parent = null;
			foreach (GameObject go in tree)
			{
				GameObject.s_All.Remove(go);
				foreach (Component c in go.m_Components.ToArray()) c.MarkDestroyed();
				go.MarkDestroyed();
			}
		}

		static void Gather(GameObject go, List<GameObject> tree)
		{
			tree.Add(go);
			foreach (Transform child in go.m_Transform.m_Children.ToArray()) Gather(child.m_GameObject, tree);
		}

		// Host.Reset: every object goes (with its messages), then the queues are emptied.
		internal static void Reset()
		{
			foreach (GameObject go in GameObject.s_All.ToArray())
				if (!go.m_Destroyed && go.m_Transform.m_Parent == null) DestroyNow(go);
			GameObject.s_All.Clear();
			s_Enabled.Clear();
			s_StartQueue.Clear();
			s_DestroyQueue.Clear();
			s_Delayed.Clear();
		}
	}
}
