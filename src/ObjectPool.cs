using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Instances of one prefab made ahead of time and handed out again. Whether an instance is in use
/// is asked through Settings.IsActive, so the caller decides what "in use" means.
/// </summary>
public class ObjectPool {
	public class Settings {
		public int initialSize;
		/// <summary>
		/// When false, Get returns null once every instance is in use.
		/// </summary>
		public bool canGrow;
		/// <summary>
		/// Runs once for each instance, right after it is made.
		/// </summary>
		public Action<GameObject> OnCreate;
		public Func<GameObject, bool> IsActive;
		/// <summary>
		/// Runs for every instance on Reset and must leave it not in use.
		/// </summary>
		public Action<GameObject> OnReset;
	}

	private readonly GameObject m_Prefab;
	private readonly Settings m_Settings;
	private readonly List<GameObject> m_Objects = new List<GameObject>();

	private ObjectPool(GameObject prefab, Settings settings) {
		m_Prefab = prefab;
		m_Settings = settings;
	}

	public static ObjectPool Create(GameObject prefab, Settings settings) {
		var pool = new ObjectPool(prefab, settings);
		for (int i = 0; i < settings.initialSize; ++i) {
			pool.CreateObject();
		}

		return pool;
	}

	/// <summary>
	/// The first instance not in use, left as it is; the caller activates it.
	/// </summary>
	public GameObject Get() {
		foreach (var obj in m_Objects) {
			if (!m_Settings.IsActive(obj)) {
				return obj;
			}
		}

		return m_Settings.canGrow ? CreateObject() : null;
	}

	public void Reset() {
		foreach (var obj in m_Objects) {
			m_Settings.OnReset(obj);
		}
	}

	private GameObject CreateObject() {
		var obj = UnityEngine.Object.Instantiate(m_Prefab);
		m_Objects.Add(obj);
		if (m_Settings.OnCreate != null) {
			m_Settings.OnCreate(obj);
		}

		return obj;
	}
}
