// Stand-in for Unity UI (UnityEngine.UI.InputField): holds the entered text; no input is read.
namespace UnityEngine.UI
{
	public class InputField : MonoBehaviour
	{
		public string text
		{
			get;
			set;
		} = "";
	}
}
