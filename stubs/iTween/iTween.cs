// Stand-in for iTween (global namespace): the camera fade calls; nothing is drawn, so they do nothing.
using System.Collections;

public static class iTween
{
	public static void CameraFadeAdd()
	{
	}

	public static void CameraFadeFrom(Hashtable args)
	{
	}
}
