/*
 * On first access, finds the scene's instance of T and keeps it across scene loads. The lookup
 * runs under a lock. In Awake, every other instance destroys its own GameObject, and only the kept
 * instance runs AwakeImpl.
 */
using UnityEngine;
using System;

namespace Pankapu
{
	public abstract class GameElementSingleton<T> : GameElement where T : MonoBehaviour
	{
		protected static T s_singleton;
		private static System.Object s_lock = new System.Object();
		
		public static T Singleton
		{
			get
			{
				lock (s_lock)
				{
					if (s_singleton == null)
					{
						s_singleton = FindObjectOfType<T>();

						DontDestroyOnLoad(s_singleton.gameObject);
					}
					return s_singleton;
				}
			}

		}
		
		protected override void Awake()
		{
			if (this != Singleton) 
			{
				Destroy(this.gameObject);
			} 
			else 
			{
				AwakeImpl ();
			}
		}

		public abstract void AwakeImpl ();
	}
}
