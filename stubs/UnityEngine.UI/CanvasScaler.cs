// Stand-in for Unity UI (UnityEngine.UI.CanvasScaler): holds the canvas scale factor.
namespace UnityEngine.UI
{
	public class CanvasScaler : MonoBehaviour
	{
		public float scaleFactor
		{
			get;
			set;
		} = 1f;
	}
}
