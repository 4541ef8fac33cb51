using System;
using UnityEngine;
using UniRx;

/// <summary>
/// A float stat kept in game data (PlayerWorldMapData, EnemyWorldMapData, Stats).
/// - baseValue: the stat's own value (the player's speed changes set it).
/// - bonus: what gear or effects add on top (`stat.bonus += amount;`, taken away the same way).
/// - Value: baseValue + bonus, kept within min..max.
/// Observable like a ReactiveProperty: Subscribe emits the current Value, then each change of it.
/// </summary>
[Serializable]
public class FloatStat : IObservable<float>
{
	[SerializeField] float m_BaseValue;
	[SerializeField] float m_Bonus;
	[SerializeField] float m_Min;
	[SerializeField] float m_Max;

	[NonSerialized] Subject<float> m_Publisher;

	// For the serializer, which fills a null [Serializable] field with a parameterless instance.
	FloatStat() : this(0, float.MinValue, float.MaxValue) { }

	public FloatStat(float value, float min, float max) {
		m_BaseValue = value;
		m_Min = min;
		m_Max = max;
	}

	public float baseValue {
		get { return m_BaseValue; }
		set { Change(value, m_Bonus); }
	}

	public float bonus {
		get { return m_Bonus; }
		set { Change(m_BaseValue, value); }
	}

	public float Value {
		get { return Mathf.Clamp(m_BaseValue + m_Bonus, m_Min, m_Max); }
	}

	public IDisposable Subscribe(IObserver<float> observer) {
		if(m_Publisher == null) {
			m_Publisher = new Subject<float>();
		}
		observer.OnNext(Value);
		return m_Publisher.Subscribe(observer);
	}

	void Change(float newBase, float newBonus) {
		float oldValue = Value;
		m_BaseValue = newBase;
		m_Bonus = newBonus;
		if(Value != oldValue && m_Publisher != null) {
			m_Publisher.OnNext(Value);
		}
	}
}
