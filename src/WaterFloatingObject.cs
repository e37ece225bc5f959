using UnityEngine;

namespace Pankapu
{
	public class WaterFloatingObject : MonoBehaviour {
		public Water Parent;
		// Use this for initialization
		void Start () {
		
		}
		
		// Update is called once per frame
		void Update () {
		
		}

		void OnCollisionEnter2D( Collision2D collision )
		{
			// Floating objects pass their collisions to the water so that they splash.
			Parent.OnCollisionEnter2D(collision);
		}
	}
}
