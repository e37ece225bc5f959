namespace Pankapu
{
	/// <summary>
	/// Cause of a jump.
	/// </summary>
	public enum EJumpReason
	{
		Jump,
		Forced
	}
}
