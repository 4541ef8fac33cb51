using System;
using UnityEngine;
using UniRx;

/// <summary>
/// An int stat kept in game data (CombatData, Stats).
/// - baseValue: the stat's own value (level growth sets it).
/// - bonus: what equipped gear adds. EquipmentManager adds a piece's amount on Equip and takes the
///   same amount away on UnEquip (`stat.bonus += amount;` / `stat.bonus -= amount;`), so a
///   level-up rewriting baseValue keeps the gear's share.
/// - Value: baseValue + bonus, kept within min..max.
/// Observable like a ReactiveProperty: Subscribe emits the current Value, then each change of it.
/// </summary>
[Serializable]
public class IntStat : IObservable<int>
{
	[SerializeField] int m_BaseValue;
	[SerializeField] int m_Bonus;
	[SerializeField] int m_Min;
	[SerializeField] int m_Max;

	[NonSerialized] Subject<int> m_Publisher;

	// For the serializer, which fills a null [Serializable] field with a parameterless instance.
	IntStat() : this(0, int.MinValue, int.MaxValue) { }

	public IntStat(int value, int min, int max) {
		m_BaseValue = value;
		m_Min = min;
		m_Max = max;
	}

	public int baseValue {
		get { return m_BaseValue; }
		set { Change(value, m_Bonus); }
	}

	public int bonus {
		get { return m_Bonus; }
		set { Change(m_BaseValue, value); }
	}

	public int Value {
		get { return Mathf.Clamp(m_BaseValue + m_Bonus, m_Min, m_Max); }
	}

	public IDisposable Subscribe(IObserver<int> observer) {
		if(m_Publisher == null) {
			m_Publisher = new Subject<int>();
		}
		observer.OnNext(Value);
		return m_Publisher.Subscribe(observer);
	}

	void Change(int newBase, int newBonus) {
		int oldValue = Value;
		m_BaseValue = newBase;
		m_Bonus = newBonus;
		if(Value != oldValue && m_Publisher != null) {
			m_Publisher.OnNext(Value);
		}
	}
}
