namespace Pankapu
{
	/// <summary>
	/// Reason a level ends.
	/// </summary>
	public enum ELevelEndReason
	{
		EndReached,
		Death,
		LevelCompleted
	}
}
