namespace Pankapu
{
	/// <summary>
	/// State of an actor, used as an index in Actor.States.
	/// </summary>
	public enum EState
	{
		Burn,
		// Same state: the burn data is keyed by Burn, Actor.IsBurning reads Burning.
		Burning = Burn
	}
}
