using UnityEngine;

namespace Pankapu{
	public class Sandbox : MonoBehaviour {

		public Sandbox() {
		}

		// Use this for initialization
		void Start() 
		{
			
		}
		
		// Update is called once per frame
		void Update() 
		{
			// TESTING : debug 
			if ( Input.GetKeyDown( KeyCode.F1 ) )  
			{
				// F1 opens a dialog with a fixed ID, for testing.
				DialogOpenAction action = new DialogOpenAction() { DialogID = "DIALOG_01" } ; 
				action.Start() ;
			}
		}
	}
}
