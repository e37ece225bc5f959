using UnityEngine;
using System.Collections.Generic;

namespace Pankapu
{
	public class ActionManager
    {
		private ActionManager ()
		{
			ThrowedActions = new List<IAbstractAction> ();
		}
		
		private static ActionManager s_singleton;
		
		/// <summary>
		/// Created on first access; there is no locking, so access has to stay on the main thread.
		/// </summary>
		public static ActionManager Singleton {
			get {
				if (s_singleton == null)
					s_singleton = new ActionManager ();
				
				return s_singleton;
			}
		}
		
		//////////////
		// PROPRIETES
		//////////////
        public List<IAbstractAction> ThrowedActions { get; protected set; }

		//////////
		// METHODS
		//////////
		public void AddAction(IAbstractAction action)
		{
			ThrowedActions.Add(action);
		}
		
		public void RemoveAction(IAbstractAction action)
		{
			ThrowedActions.Remove(action);
		}
		
		/// <summary>
		/// Index loop: an action stopping itself in Run removes itself from the list, so the index
		/// steps back and the next one, now at that index, still runs that frame.
		/// </summary>
		public void Run()
		{
			for(int i=0; i<ThrowedActions.Count; i++)
			{
				IAbstractAction action = ThrowedActions[i];
				
				action.Run();
				
				if (i < ThrowedActions.Count && ThrowedActions[i] != action)
					i--;
			}
		}
	}
}
