namespace Pankapu
{
	/// <summary>
	/// Kind of an actor.
	/// </summary>
	public enum EActorID
	{
		Pankapu,
		Gelath,
		Gelato,
		FlyingGelath,
		RockGelath,
		CrystalGelath,
		Zoldate,
		Slap,
		Soush,
		Gangreyn,
		Tyracine
	}
}
