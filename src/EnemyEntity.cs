using UnityEngine;

/// <summary>
/// An enemy of the core-loop demo, holding its own copy of the wave's enemy data.
/// </summary>
public class EnemyEntity {
	public Persistent.EnemyData data;

	public void Initialize(Persistent.EnemyData data) {
		this.data = data;
	}

	public void TakeDamage(int amount) {
		data.stats.hp = Mathf.Max(0, data.stats.hp - amount);
	}

	public bool IsAlive() {
		return data.stats.hp > 0;
	}
}
