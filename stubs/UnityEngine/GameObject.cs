// Stand-in for UnityEngine.GameObject (engine): holds components and a Transform; activation runs the lifecycle messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		// Every GameObject not yet destroyed (scene objects, DontDestroyOnLoad objects and asset roots).
		internal static readonly List<GameObject> s_All = new List<GameObject>();

		internal readonly List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal bool m_IsAssetRoot;       // Host.NewPrefab: this tree gets no lifecycle messages
		internal bool m_DontDestroyOnLoad;

		public GameObject(string name)
		{
			this.name = name;
			s_All.Add(this);
			Transform t = new Transform();
			t.m_GameObject = this;
			m_Transform = t;
			m_Components.Add(t);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return m_Transform; } }
		/// <summary>
		/// Unity rejects a layer outside 0 to 31 with an error, while this stub stores any int.
		/// </summary>
		public int layer { get; set; }
		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_Transform; t != null; t = t.m_Parent)
					if (!t.m_GameObject.m_ActiveSelf) return false;
				return true;
			}
		}

		internal bool inAsset
		{
			get
			{
				for (Transform t = m_Transform; t != null; t = t.m_Parent)
					if (t.m_GameObject.m_IsAssetRoot) return true;
				return false;
			}
		}

		// Active in hierarchy, in the scene (not under an asset root) and not being destroyed.
		internal bool isLive { get { return !m_Destroyed && !m_Dying && activeInHierarchy && !inAsset; } }

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			m_ActiveSelf = value;
			Lifecycle.RefreshTree(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			if (typeof(Transform).IsAssignableFrom(componentType))
			{
				if (componentType == typeof(RectTransform) && !(m_Transform is RectTransform)) ReplaceTransform();
				return m_Transform;
			}
			// Unity adds every type a RequireComponent names, up to three, but this stub reads
			// only the first one, m_Type0.
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			Serializer.Fill(c);
			Lifecycle.Refresh(c);
			return c;
		}

		// A RectTransform takes the place of the plain Transform (same tree position and local values).
		internal void ReplaceTransform()
		{
			Transform old = m_Transform;
			RectTransform rt = new RectTransform();
			rt.m_GameObject = this;
			rt.m_Parent = old.m_Parent;
			if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
			rt.m_Children.AddRange(old.m_Children);
			foreach (Transform child in rt.m_Children) child.m_Parent = rt;
			m_Transform = rt;
			m_Components[m_Components.IndexOf(old)] = rt;
			rt.localPosition = old.localPosition;
			rt.localRotation = old.localRotation;
			rt.localScale = old.localScale;
			old.m_Children.Clear();
			old.m_Parent = null;
			old.MarkDestroyed();
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_Components)
				if (!c.m_Destroyed && c is T t) return t;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in m_Components)
				if (!c.m_Destroyed && c is T t) list.Add(t);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			Collect(this, includeInactive, list, true);
			return list.Count > 0 ? list[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			Collect(this, includeInactive, list, false);
			return list.ToArray();
		}

		static bool Collect<T>(GameObject go, bool includeInactive, List<T> list, bool firstOnly)
		{
			if (!includeInactive && !go.activeInHierarchy) return false;
			foreach (Component c in go.m_Components)
				if (!c.m_Destroyed && c is T t)
				{
					list.Add(t);
					if (firstOnly) return true;
				}
			foreach (Transform child in go.m_Transform.m_Children)
				if (Collect(child.m_GameObject, includeInactive, list, firstOnly) && firstOnly) return true;
			return false;
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = m_Transform; t != null; t = t.m_Parent)
			{
				if (!t.m_GameObject.activeInHierarchy) continue;
				T found = t.m_GameObject.GetComponent<T>();
				if (found != null) return found;
			}
			return default(T);
		}

		// Scene unload (SceneManager stand-in): destroys every root object that is neither DontDestroyOnLoad nor an asset.
		internal static void DestroySceneObjects()
		{
			foreach (GameObject go in s_All.ToArray())
				if (!go.m_Destroyed && go.m_Transform.m_Parent == null && !go.m_DontDestroyOnLoad && !go.m_IsAssetRoot)
					Lifecycle.DestroyNow(go);
		}
	}
}
