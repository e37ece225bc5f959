/*
 * Throwing weapon asset whose combos each carry an array of throw timers, plus a flag for ending
 * the attack once all projectiles are thrown.
 */
using System;
using UnityEngine;

namespace Pankapu
{
	[Serializable]
	public class ThrowingWeaponData : AbstractWeaponData
	{
		public bool EndAttackWhenAllProjectilesAreThrowed;
		[SerializeField]
		private ThrowingWeaponAttackInfo[] m_combos = new ThrowingWeaponAttackInfo[0];
		public override AbstractAttackInfo[] Combos
		{
			get
			{
				return this.m_combos;
			}
		}
	}
}
