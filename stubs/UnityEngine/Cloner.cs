// Stand-in for the engine's Object.Instantiate (engine internals): copies a GameObject tree, its components and
// their serialized fields, then runs Awake/OnEnable on the copy when it is live.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		internal static Object Instantiate(Object original, Transform parent, bool hasParent, bool worldPositionStays)
		{
			if (!Object.IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if (srcGo != null) return InstantiateTree(original, srcGo, parent, hasParent, worldPositionStays);

			Object copy;
			if (original is ScriptableObject)
			{
				copy = (Object)Activator.CreateInstance(original.GetType(), true);
				Serializer.CopyFields(original, copy, null);
				Serializer.Fill(copy);
				copy.name = original.name + "(Clone)";
				Lifecycle.Send(copy, "Awake");
				Lifecycle.Send(copy, "OnEnable");
				return copy;
			}
			// Other assets (materials, textures, ...): a field-by-field copy.
			copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
			copy.ResetIdentity();
			copy.name = original.name + "(Clone)";
			return copy;
		}

		static Object InstantiateTree(Object original, GameObject srcGo, Transform parent, bool hasParent, bool worldPositionStays)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<Component> sources = new List<Component>();
			GameObject clone = CloneTree(srcGo, map, sources);
			foreach (Component src in sources)
			{
				Component dst = (Component)map[src];
				Serializer.CopyFields(src, dst, map);
				Serializer.Fill(dst);
			}
			clone.name = srcGo.name + "(Clone)";
			Transform t = clone.m_Transform;
			if (hasParent && parent != null)
			{
				if (worldPositionStays)
				{
					t.position = srcGo.m_Transform.position;
					t.rotation = srcGo.m_Transform.rotation;
					t.localScale = srcGo.m_Transform.lossyScale;
				}
				t.SetParent(parent, worldPositionStays);
			}
			else Lifecycle.RefreshTree(clone);
			return original is Component ? map[original] : clone;
		}

		// New objects and components (their field initializers run) with no lifecycle yet.
		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<Component> sources)
		{
			GameObject go = new GameObject(src.name);
			go.m_ActiveSelf = src.m_ActiveSelf;
			go.layer = src.layer;
			map[src] = go;
			Transform st = src.m_Transform;
			if (st is RectTransform srt)
			{
				go.ReplaceTransform();
				RectTransform drt = (RectTransform)go.m_Transform;
				drt.anchorMin = srt.anchorMin;
				drt.anchorMax = srt.anchorMax;
				drt.pivot = srt.pivot;
				drt.sizeDelta = srt.sizeDelta;
				drt.anchoredPosition = srt.anchoredPosition;
				drt.m_Z = srt.m_Z;
			}
			else go.m_Transform.localPosition = st.localPosition;
			go.m_Transform.localRotation = st.localRotation;
			go.m_Transform.localScale = st.localScale;
			map[st] = go.m_Transform;
			foreach (Component c in src.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.m_GameObject = go;
				if (c is Behaviour b) ((Behaviour)copy).m_Enabled = b.m_Enabled;
				go.m_Components.Add(copy);
				map[c] = copy;
				sources.Add(c);
			}
			foreach (Transform child in st.m_Children)
			{
				if (child.m_Destroyed) continue;
				GameObject cc = CloneTree(child.m_GameObject, map, sources);
				cc.m_Transform.m_Parent = go.m_Transform;
				go.m_Transform.m_Children.Add(cc.m_Transform);
			}
			return go;
		}
	}
}
