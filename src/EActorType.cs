namespace Pankapu
{
	/// <summary>
	/// Side of an actor.
	/// </summary>
	public enum EActorType
	{
		Player,
		Enemy
	}
}
