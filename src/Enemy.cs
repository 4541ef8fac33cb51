using UnityEngine;

/// <summary>
/// An enemy on the world map. It joins the enemy manager when it starts, which keeps it in the
/// world grid: the enemy is active only while its grid cell is. Its data mirrors where it stands.
/// </summary>
public class Enemy : MonoBehaviour, IWorldGridCellElement, ICombatEntity {
	public EnemyData data;

	[SerializeField] CircleCollider2D m_HitBox = null;

	/// <summary>
	/// Shown while the player targets this enemy.
	/// </summary>
	[SerializeField] GameObject m_TargetMarker = null;

	// Where the enemy stood when it started; a grid reset puts it back there.
	Vector3 m_SpawnPosition;

	public WorldGridCell cell { get; set; }

	public bool IsTargeted { get; private set; }

	public Collider2D GetHitbox() {
		return m_HitBox;
	}

	public Vector3 GetPosition() {
		return transform.position;
	}

	public void SetTargeted(bool targeted) {
		IsTargeted = targeted;
		if(m_TargetMarker) {
			m_TargetMarker.SetActive(targeted);
		}
	}

	void Start() {
		m_SpawnPosition = transform.position;
		data.worldmap.position.Value = transform.position;
		Game.instance.enemyManager.Add(this);
	}

	void Update() {
		data.worldmap.position.Value = transform.position;
	}

	void OnDestroy() {
		if(Game.instance && Game.instance.enemyManager) {
			Game.instance.enemyManager.Remove(this);
		}
	}

	#region IWorldGridCellElement

	public void OnGridCellBecameActive() {
		gameObject.SetActive(true);
	}

	/// <summary>
	/// An enemy leaving play is announced, so whoever targets it lets go.
	/// </summary>
	public void OnGridCellBecameInactive() {
		if(gameObject.activeSelf) {
			gameObject.SetActive(false);
			Game.gameStream.Publish(new EnemyEvent { type = EnemyEvent.EventType.DEACTIVATED, enemy = this });
		}
	}

	/// <summary>
	/// Back where it started, at full health and defence, untargeted.
	/// </summary>
	public void OnGridCellReset() {
		transform.position = m_SpawnPosition;
		data.worldmap.position.Value = m_SpawnPosition;
		data.combat.currentHealth.Value = data.combat.hp.Value;
		data.combat.currentDefence.Value = data.combat.defence.Value;
		SetTargeted(false);
	}

	#endregion
}
