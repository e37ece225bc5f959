// Stand-in for PlayMaker (HutongGames.PlayMaker.FsmEvent, FsmString, FsmGameObject, FsmVariables): plain value holders.
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker
{
	public class FsmEvent
	{
		public FsmEvent(string name)
		{
			Name = name;
		}

		public string Name
		{
			get;
			private set;
		}
	}

	public class FsmString
	{
		public string Value
		{
			get;
			set;
		}
	}

	public class FsmGameObject
	{
		public GameObject Value
		{
			get;
			set;
		}
	}

	public class FsmVariables
	{
		private readonly Dictionary<string, FsmString> m_strings = new Dictionary<string, FsmString>();

		/// <summary>
		/// Returns the string variable with the given name, created empty on first request.
		/// </summary>
		public FsmString GetFsmString(string name)
		{
			FsmString variable;
			if (!m_strings.TryGetValue(name, out variable))
			{
				variable = new FsmString();
				m_strings.Add(name, variable);
			}
			return variable;
		}
	}
}
