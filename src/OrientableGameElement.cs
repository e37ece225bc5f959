using UnityEngine;

namespace Pankapu
{
	/// <summary>
	/// Element whose facing changes through OrientationAction, which applies the orientation of a
	/// non-cancelled OrientationEvent.
	/// </summary>
	public abstract class OrientableGameElement : GameElement
	{
	}
}
