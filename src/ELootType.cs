namespace Pankapu
{
	/// <summary>
	/// Type of a loot.
	/// </summary>
	public enum ELootType
	{
		Feature,
		Mudjin,
		Animyth
	}
}
