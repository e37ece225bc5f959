/*
 * A Unity PropertyAttribute that holds an optional enum name for whichever drawer reads it.
 */
using UnityEngine;

namespace Pankapu
{
	public class EnumFlagAttribute : PropertyAttribute
	{
		public string enumName;

		public EnumFlagAttribute() { }

		public EnumFlagAttribute(string name)
		{
			enumName = name;
		}
	}
}
