/*
 * Asset with base action points, life points, speed and animyths. Its serialization callbacks are
 * empty.
 */
using UnityEngine;
using System;

namespace Pankapu
{
	[Serializable]
	public class PankapuData : ScriptableObject, ISerializationCallbackReceiver
	{
		public int ActionPoints = 100;
		public int LifePoints = 300;
		public float Speed = 8f;
		public AnimythData[] Animyths;

		public void OnBeforeSerialize()
		{
		}

		public void OnAfterDeserialize()
		{
		}
	}
}
