/*
 * Melee weapon asset whose combo list is a serialized array of AttackInfo entries, empty by
 * default.
 */
using UnityEngine;
using System;

namespace Pankapu
{
	[Serializable]
	public class MeleeWeaponData : AbstractWeaponData
	{
		#region Methods

		[SerializeField]
		private AttackInfo[] m_combos = new AttackInfo[0];
		public override AbstractAttackInfo[] Combos
		{
			get
			{
				return this.m_combos;
			}
		}
		#endregion
	}
}
