// Stand-in for PlayMaker's own "Set Property" action (HutongGames.PlayMaker.Actions.SetProperty): sets a public field or property of the target object by name, then finishes.
using System.Reflection;

namespace HutongGames.PlayMaker.Actions
{
	public class SetProperty : FsmStateAction
	{
		/// <summary>
		/// The object (a component) whose member is set.
		/// </summary>
		public UnityEngine.Object TargetObject;

		/// <summary>
		/// Name of the public field or property.
		/// </summary>
		public string PropertyName;

		public object Value;

		public override void OnEnter()
		{
			PropertyInfo property = TargetObject.GetType().GetProperty(PropertyName, BindingFlags.Instance | BindingFlags.Public);
			if (property != null)
			{
				property.SetValue(TargetObject, Value);
			}
			else
			{
				TargetObject.GetType().GetField(PropertyName, BindingFlags.Instance | BindingFlags.Public).SetValue(TargetObject, Value);
			}
			Finish();
		}
	}
}
