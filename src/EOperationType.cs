namespace Pankapu
{
	/// <summary>
	/// Operation applied by a modifier to a value.
	/// </summary>
	public enum EOperationType
	{
		Add,
		Set,
		Divide
	}
}
