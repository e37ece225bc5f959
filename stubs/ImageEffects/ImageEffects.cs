// Stand-in for Unity Standard Assets image effects (UnityStandardAssets.ImageEffects): effect components switched on and off; nothing is rendered.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class BlurOptimized : MonoBehaviour
	{
	}

	public class Tonemapping : MonoBehaviour
	{
	}
}
