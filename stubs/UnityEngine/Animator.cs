// Stand-in for UnityEngine.Animator (engine): keeps parameters, triggers and the current state; clips are not played.
// With no controller to consume them, a trigger stays set until ResetTrigger. Play(state, layer, time) makes that
// state current (layer is not kept: one layer). Reads for the host: GetBool, GetFloat, IsTriggerSet and
// GetCurrentAnimatorStateInfo. StringToHash is the engine's CRC-32 of the name.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		readonly Dictionary<int, bool> m_Bools = new Dictionary<int, bool>();
		readonly Dictionary<int, float> m_Floats = new Dictionary<int, float>();
		readonly HashSet<int> m_Triggers = new HashSet<int>();
		AnimatorStateInfo m_State;
		float m_Speed = 1f;

		public float speed { get { return m_Speed; } set { m_Speed = value; } }

		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFF;
			foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			return (int)~crc;
		}

		public void SetBool(int id, bool value) { m_Bools[id] = value; }

		public bool GetBool(int id) { return m_Bools.TryGetValue(id, out var v) && v; }

		public bool GetBool(string name) { return GetBool(StringToHash(name)); }

		public void SetFloat(int id, float value) { m_Floats[id] = value; }

		public float GetFloat(int id) { return m_Floats.TryGetValue(id, out var v) ? v : 0f; }

		public void SetTrigger(int id) { m_Triggers.Add(id); }

		public void ResetTrigger(int id) { m_Triggers.Remove(id); }

		// Stand-in read: whether the trigger is set and not yet reset.
		public bool IsTriggerSet(int id) { return m_Triggers.Contains(id); }

		public bool IsTriggerSet(string name) { return IsTriggerSet(StringToHash(name)); }

		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			m_State = new AnimatorStateInfo(stateNameHash, float.IsNegativeInfinity(normalizedTime) ? m_State.normalizedTime : normalizedTime);
		}

		public void Play(string stateName, int layer, float normalizedTime) { Play(StringToHash(stateName), layer, normalizedTime); }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return m_State; }
	}

	public struct AnimatorStateInfo
	{
		readonly int m_Hash;
		readonly float m_NormalizedTime;

		internal AnimatorStateInfo(int hash, float normalizedTime) { m_Hash = hash; m_NormalizedTime = normalizedTime; }

		public float normalizedTime { get { return m_NormalizedTime; } }

		public bool IsName(string name) { return Animator.StringToHash(name) == m_Hash; }
	}
}
