using System;
using System.Collections.Generic;
using UnityEngine;

namespace Example
{
	/// <summary>
	/// The UI events a scene wires (a button's click, an EventTrigger's pointer enter, an animation
	/// or trigger event calling a method), as the engine would call them; the `ui EVENT NAME` commands.
	/// </summary>
	public static class Ui
	{
		private static readonly Dictionary<string, Action> s_wired = new Dictionary<string, Action>();

		public static void Wire(GameObject target, string uiEvent, Action call)
		{
			s_wired[uiEvent + " " + target.name] = () => { if (target != null && target.activeInHierarchy) call(); };
		}

		public static void Send(string uiEvent, string objectName)
		{
			Action call;
			if (s_wired.TryGetValue(uiEvent + " " + objectName, out call))
				call();
			else
				Debug.Log("no UI " + uiEvent + " on " + objectName);
		}

		internal static void Clear()
		{
			s_wired.Clear();
		}
	}
}
