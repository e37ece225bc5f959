/*
 * Keeps instantiated copies of a template and hands out one that is not active, growing on demand
 * when allowed. The constructor creates BaseSize copies through CreateObject, which calls the
 * subclass's InitializeObject. Both subclasses deactivate each copy, optionally reparent it, and
 * use the active flag as the in-use marker: activating a copy claims it and deactivating it
 * returns it.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Pankapu
{
	public abstract class ObjectPool<T> where T : UnityEngine.Object 
	{
		private List<T> m_pool;

        public ObjectPool(T pooledObject, int baseSize, bool allowGrow, Transform parent = null)
		{
			this.PooledObject = pooledObject;
			this.BaseSize = baseSize;
			this.AllowGrow = allowGrow;
			this.Parent = parent;

			this.m_pool = new List<T> ();

			for (int i = 0; i < this.BaseSize; i++) 
			{
				this.CreateObject ();			
			}
		}

		public T PooledObject
		{
			get;
			protected set;
		}

        public int BaseSize
		{
			get;
			protected set;
		}

		public bool AllowGrow
		{
			get;
			protected set;
		}

		public Transform Parent
		{
			get;
			protected set;
		}

		private T CreateObject()
		{
			T copy = GameObject.Instantiate (this.PooledObject);
			this.InitializeObject (copy);

			this.m_pool.Add (copy);	
			return copy;
		}

		protected abstract void InitializeObject (T obj);
		protected abstract bool IsObjectActive (T obj);

		/// <summary>
		/// GetObject marks nothing itself, so the caller must activate the returned copy or the
		/// next call hands out the same one. Returns null when every copy is active and AllowGrow
		/// is false.
		/// </summary>
		public T GetObject()
		{
			for (int i = 0; i < this.m_pool.Count; i++) 
			{
				T item = this.m_pool [i];
				if (!this.IsObjectActive (item))
				{
					return item;
				}
			}

			if (this.AllowGrow) 
			{
				return this.CreateObject ();
			} 

			return null;
		}
	}

	public class GameObjectPool : ObjectPool<GameObject>
	{
        public GameObjectPool(GameObject pooledObject, int baseSize, bool allowGrow = true, Transform parent = null) : base(pooledObject, baseSize, allowGrow, parent)
        {

        }

		protected override void InitializeObject(GameObject obj)
		{
			obj.SetActive (false);
			if (this.Parent != null) 
			{
				// worldPositionStays false keeps the copy's local transform values under the new
				// parent.
				obj.transform.SetParent (this.Parent, false);
			}
		}

		protected override bool IsObjectActive(GameObject obj)
		{
			return obj.activeSelf;
		}
	}

	public class MonoBehaviourPool<T> : ObjectPool<T> where T : MonoBehaviour 
	{
		public MonoBehaviourPool(T pooledObject, int baseSize = 1, bool allowGrow = true, Transform parent = null) : base(pooledObject, baseSize, allowGrow, parent)
		{

		}

		protected override void InitializeObject(T obj)
		{
			obj.gameObject.SetActive (false);
			if (this.Parent != null) 
			{
				obj.transform.SetParent (this.Parent, false);
			}
		}

		protected override bool IsObjectActive(T obj)
		{
			return obj.gameObject.activeSelf;
		}
	}
}
