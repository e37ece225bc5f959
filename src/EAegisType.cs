namespace Pankapu
{
	/// <summary>
	/// Aegis of the hero; stored as a byte in UnlockAegisActionData.
	/// </summary>
	public enum EAegisType
	{
		None,
		Bravery,
		Ardour,
		Faith
	}
}
