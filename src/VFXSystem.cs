using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays visual effects in the world by id: each is a copy of the prefab Resources/VFX/&lt;id&gt;,
/// kept under this system for its lifetime. Reset removes those still playing.
/// </summary>
public class VFXSystem : MonoBehaviour {
	const string PREFAB_PATH = "VFX/";

	static VFXSystem s_Current = null;

	[SerializeField] float m_Lifetime = 1f;

	List<GameObject> m_Effects = new List<GameObject>();

	/// <summary>
	/// The system in the scene, or a new one kept across scenes when there is none.
	/// </summary>
	public static VFXSystem current {
		get {
			if(!s_Current) {
				GameObject obj = new GameObject("VFXSystem");
				obj.AddComponent<VFXSystem>();
				DontDestroyOnLoad(obj);
			}
			return s_Current;
		}
	}

	void Awake() {
		s_Current = this;
	}

	void OnDestroy() {
		if(s_Current == this) {
			s_Current = null;
		}
	}

	/// <summary>
	/// Plays effect id at the world position, mirrored left to right when flip is set.
	/// </summary>
	public void Play(int id, Vector3 position, bool flip) {
		m_Effects.RemoveAll(effect => !effect);

		GameObject prefab = Resources.Load<GameObject>(PREFAB_PATH + id);
		GameObject effect = Instantiate(prefab, transform);
		effect.name = prefab.name;
		effect.transform.position = position;
		if(flip) {
			Vector3 scale = effect.transform.localScale;
			scale.x = -scale.x;
			effect.transform.localScale = scale;
		}

		m_Effects.Add(effect);
		Destroy(effect, m_Lifetime);
	}

	/// <summary>
	/// Removes every effect still playing.
	/// </summary>
	public void Reset() {
		for(int i = 0; i < m_Effects.Count; i++) {
			if(m_Effects[i]) {
				Destroy(m_Effects[i]);
			}
		}
		m_Effects.Clear();
	}
}
