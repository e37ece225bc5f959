namespace Pankapu
{
	/// <summary>
	/// Way an actor leaves the level.
	/// </summary>
	public enum EDespawnType
	{
		Teleport,
		Death,
		ToLeft,
		ToRight
	}
}
