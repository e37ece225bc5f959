/*
 * Extends List for reference types with Intersect, which reports whether two lists share at least
 * one element by testing every pair and stopping at the first match. If either list is empty, the
 * result is false.
 */
using System.Collections;
using System.Collections.Generic;

namespace Pankapu
{
	public class CustomList<T> : List<T> where T : class
	{
		public CustomList()
		{

		}

		public CustomList(IEnumerable<T> collection) : base(collection)
		{

		}

		public bool Intersect(List<T> otherList)
		{
			for (int i = 0; i < this.Count; i++) 
			{
				for (int j = 0; j < otherList.Count; j++) 
				{
					// Casting both sides to object makes == compare references, so any overloaded
					// == or Equals on T is not used.
					if ((object)this[i] == (object)otherList[j])
					{
						return true;
					}
				}
			}

			return false;
		}

		public bool Intersect<T2>(List<T2> otherList) where T2 : class
		{
			for (int i = 0; i < this.Count; i++) 
			{
				for (int j = 0; j < otherList.Count; j++) 
				{
					if ((object)this[i] == (object)otherList[j])
					{
						return true;
					}
				}
			}

			return false;
		}
	}
}
