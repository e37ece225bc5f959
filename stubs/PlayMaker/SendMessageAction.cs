// Stand-in for PlayMaker's own "Send Message" action (HutongGames.PlayMaker.Actions): calls a method on the target object's scripts, then finishes.
using System.Reflection;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	public class SendMessageAction : FsmStateAction
	{
		public GameObject Target;
		public string MethodName;

		/// <summary>
		/// Calls the method on each script of the target (whatever its access, as Unity's messages do), then finishes.
		/// </summary>
		public override void OnEnter()
		{
			foreach (MonoBehaviour behaviour in Target.GetComponents<MonoBehaviour>())
			{
				MethodInfo method = behaviour.GetType().GetMethod(MethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
				if (method != null)
				{
					method.Invoke(behaviour, null);
				}
			}
			Finish();
		}
	}
}
