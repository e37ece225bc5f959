/*
 * Each frame, sets the system cursor's visibility to ShowCursor whenever the two differ.
 */
using UnityEngine;

public class CursorManager : MonoBehaviour {

	public bool ShowCursor;
	
	void Update () {
		if (Cursor.visible != ShowCursor) {
			Cursor.visible = ShowCursor;
		}
	}
}
