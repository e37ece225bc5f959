/*
 * Asset linking one aegis level to its list of action data.
 */
using UnityEngine;

namespace Pankapu
{
	public class AegisLevelData : ScriptableObject
	{
		public ActionDataList ActionList;
	}
}
