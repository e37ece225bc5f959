// Stand-in for Unity UI (UnityEngine.UI.Image, UnityEngine.UI.RawImage): image holders; nothing is drawn.
namespace UnityEngine.UI
{
	public class Image : Graphic
	{
		public Sprite sprite
		{
			get;
			set;
		}
	}

	public class RawImage : Graphic
	{
		public Rect uvRect
		{
			get;
			set;
		} = new Rect(0f, 0f, 1f, 1f);
	}
}
