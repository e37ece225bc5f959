namespace Pankapu
{
	/// <summary>
	/// Cause of a dizziness.
	/// </summary>
	public enum EDizzinessReason
	{
		Undefined,
		ActorHit,
		AttackHit,
		ObstacleHit
	}
}
