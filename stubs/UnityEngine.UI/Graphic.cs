// Stand-in for Unity UI (UnityEngine.UI.Graphic): colour and material of a UI element; nothing is drawn.
namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : Behaviour
	{
		public Color color
		{
			get;
			set;
		} = Color.white;

		public Material material
		{
			get;
			set;
		}

		/// <summary>
		/// The element's transform as a RectTransform (added with the Graphic, see RequireComponent).
		/// </summary>
		public RectTransform rectTransform
		{
			get { return transform as RectTransform; }
		}
	}
}
