/*
 * Asset holding one aegis's stats, weapons, animyths and per-level data. Its serialization
 * callbacks are empty, so Unity's default field serialization applies.
 */
using UnityEngine;

namespace Pankapu
{
	public class AegisData : ScriptableObject, ISerializationCallbackReceiver
	{
		public EAegisType AegisType;
		public int Resistance;
		public int Damages;
		public int MaxCombo;
		public bool InstantBreakPlatform;
		public int MaxAirJump;
		public MeleeWeaponData[] Weapons;
		public AnimythData[] Animyths;
		public AegisLevelData[] Levels;
				
		public void OnBeforeSerialize()
		{
		}

		public void OnAfterDeserialize()
		{
		}

	}
}
