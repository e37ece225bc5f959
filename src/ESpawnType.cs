namespace Pankapu
{
	/// <summary>
	/// Way an actor enters the level.
	/// </summary>
	public enum ESpawnType
	{
		Instant,
		Sprint,
		Respawn,
		Teleport,
		FromRight,
		FromEnemy1,
		FromEnemy2
	}
}
