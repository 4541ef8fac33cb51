using System;
using System.Numerics;
using UnityEngine;
using UniRx;

/// <summary>
/// A stat kept in game data: IntStat and FloatStat.
/// - baseValue: the stat's own value (level growth and the player's speed changes set it).
/// - bonus: what equipped gear adds. EquipmentManager adds a piece's amount on Equip and takes the
///   same amount away on UnEquip (`stat.bonus += amount;` / `stat.bonus -= amount;`), so a
///   level-up rewriting baseValue keeps the gear's share.
/// - Value: baseValue + bonus, kept within min..max.
/// Observable like a ReactiveProperty: Subscribe emits the current Value, then each change of it.
/// </summary>
[Serializable]
public class Stat<T> : IObservable<T> where T : struct, INumber<T>
{
	[SerializeField] T m_BaseValue;
	[SerializeField] T m_Bonus;
	[SerializeField] T m_Min;
	[SerializeField] T m_Max;

	[NonSerialized] Subject<T> m_Publisher;

	protected Stat(T value, T min, T max) {
		m_BaseValue = value;
		m_Min = min;
		m_Max = max;
	}

	public T baseValue {
		get { return m_BaseValue; }
		set { Change(value, m_Bonus); }
	}

	public T bonus {
		get { return m_Bonus; }
		set { Change(m_BaseValue, value); }
	}

	public T Value {
		get { return T.Clamp(m_BaseValue + m_Bonus, m_Min, m_Max); }
	}

	public IDisposable Subscribe(IObserver<T> observer) {
		if(m_Publisher == null) {
			m_Publisher = new Subject<T>();
		}
		observer.OnNext(Value);
		return m_Publisher.Subscribe(observer);
	}

	void Change(T newBase, T newBonus) {
		T oldValue = Value;
		m_BaseValue = newBase;
		m_Bonus = newBonus;
		if(Value != oldValue && m_Publisher != null) {
			m_Publisher.OnNext(Value);
		}
	}
}
