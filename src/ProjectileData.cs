/*
 * Projectile weapon asset that exposes its serialized AttackInfo array, empty by default, as
 * Combos.
 */
using System;
using UnityEngine;

namespace Pankapu
{
	[Serializable]
	public class ProjectileData : AbstractWeaponData
	{
		[UnityEngine.SerializeField]
		public AttackInfo[] m_combos = new AttackInfo[0];
		public override AbstractAttackInfo[] Combos
		{
			get
			{
				return this.m_combos;
			}
		}

	}
}
