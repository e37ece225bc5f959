namespace Pankapu
{
	/// <summary>
	/// Cause of a feature change.
	/// </summary>
	public enum EFeatureChangeReason
	{
		ActorHit,
		ActorKilled,
		AttackHit,
		AttackLaunch,
		BurnState,
		Loot,
		ObstacleHit,
		Respawn
	}
}
