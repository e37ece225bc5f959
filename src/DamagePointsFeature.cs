using UnityEngine;

namespace Pankapu
{
	/// <summary>
	/// Damage points of an element (an aegis), the base of its weapons' relative damages.
	/// </summary>
	public class DamagePointsFeature
	{
		protected GameElement m_owner;
		
		public int Value { get; protected set; }
		
		public DamagePointsFeature(GameElement owner)
		{
			m_owner = owner;
		}
		
		public void Initialize(int value)
		{
			Value = value;
		}
	}
}
