/// <summary>
/// Receives the events of a combat entity's attack, hit and death clips.
/// </summary>
public interface ICombatAnimationHandler
{
	void OnAttackAnimationStart();
	void OnAttackAnimationUpdate(float progress);
	void OnAttackAnimationHit();
	void OnAttackAnimationEnd();
	void OnHitAnimationStart();
	void OnHitAnimationEnd();
	void OnDeathAnimationStart();
	void OnDeathAnimationEnd();
}
