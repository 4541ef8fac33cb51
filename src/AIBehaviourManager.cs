using UnityEngine;

/// <summary>
/// Keeps the enemies' AI state (each enemy's data.ai).
/// </summary>
public class AIBehaviourManager : MonoBehaviour {
	/// <summary>
	/// Every enemy's AI back to a fresh start: no timers run and no player sensed.
	/// </summary>
	public void Reset() {
		foreach(Enemy enemy in Game.instance.gameData.world.enemies) {
			EnemyAIData ai = enemy.data.ai;
			ai.attackTimeElapsed = 0f;
			ai.wanderTimeElapsed = 0f;
			ai.hasSensedPlayer = false;
			if(ai.castTimers != null) {
				for(int i = 0; i < ai.castTimers.Length; i++) {
					ai.castTimers[i] = 0f;
				}
			}
		}
	}
}
