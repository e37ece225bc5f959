namespace Pankapu
{
	/// <summary>
	/// Identifier of a weapon with a behaviour of its own; None for the others.
	/// </summary>
	public enum EWeaponID
	{
		None,
		BraveryExplosion
	}
}
