using UnityEngine;

namespace Pankapu
{
	/// <summary>
	/// Abstract controller for an actor. The controller's job is to
	/// initiate actions on the actor.
	/// </summary>
	public abstract class ActorController : GameElement
	{
	}
}
