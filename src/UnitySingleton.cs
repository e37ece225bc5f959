/*
 * Lazily finds the scene's instance of T and keeps it across scene loads, or returns null if there
 * is none. In Awake, any other instance destroys its GameObject, and only the kept instance runs
 * AwakeImpl.
 */
using UnityEngine;

namespace Pankapu
{
	public abstract class UnitySingleton<T> : MonoBehaviour where T : MonoBehaviour  
	{
		protected static T s_singleton;
		
		public static T Singleton
		{
			get
			{
				if (s_singleton == null)
				{
					s_singleton = FindObjectOfType<T>();
					if (s_singleton != null)
					{
						DontDestroyOnLoad(s_singleton.gameObject);
					}
		         }

		        return s_singleton;
		   }
		}
		
		protected virtual void Awake()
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
