using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the enemies (gameData.world.enemies) in the world grid (gameData.world.grid). Each frame
/// the grid follows the player's position, so only the enemies in the cells around the player are
/// active, and each enemy's cell follows the enemy.
/// </summary>
public class EnemyManager : MonoBehaviour {
	// False until the grid has been set around the player, and again after Reset.
	bool m_IsGridInitialized;

	/// <summary>
	/// Takes the enemy into the list and, once the grid is set, into its cell.
	/// </summary>
	public void Add(Enemy enemy) {
		List<Enemy> enemies = Game.instance.gameData.world.enemies;
		if(enemies.Contains(enemy)) {
			return;
		}
		enemies.Add(enemy);
		if(m_IsGridInitialized) {
			Game.instance.gameData.world.grid.AddElement(enemy);
		}
	}

	public void Remove(Enemy enemy) {
		Game.instance.gameData.world.enemies.Remove(enemy);
		if(enemy.cell != null) {
			enemy.cell.RemoveElement(enemy);
		}
	}

	/// <summary>
	/// Empties the grid's cells; every enemy is reset by its cell and stays in the list. The grid is
	/// set around the player again on the next frame.
	/// </summary>
	public void Reset() {
		Game.instance.gameData.world.grid.Reset();
		m_IsGridInitialized = false;
	}

	void Update() {
		WorldGrid grid = Game.instance.gameData.world.grid;
		List<Enemy> enemies = Game.instance.gameData.world.enemies;
		Vector3 playerPosition = Game.instance.gameData.player.worldmap.position.Value;

		if(!m_IsGridInitialized) {
			grid.Init(playerPosition);
			m_IsGridInitialized = true;
			for(int i = 0; i < enemies.Count; i++) {
				grid.AddElement(enemies[i]);
			}
		}
		else {
			grid.UpdatePlayerPosition(playerPosition);
		}

		for(int i = 0; i < enemies.Count; i++) {
			if(enemies[i].cell != null) {
				grid.UpdateElementPosition(enemies[i]);
			}
		}
	}
}
