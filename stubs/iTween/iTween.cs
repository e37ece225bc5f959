// Stand-in for iTween (global namespace): the camera fade calls only record that a fade was asked for; nothing is drawn.
using System.Collections;

public static class iTween
{
	/// <summary>
	/// True once CameraFadeAdd was called.
	/// </summary>
	public static bool CameraFadeAdded
	{
		get;
		private set;
	}

	/// <summary>
	/// Arguments of the last CameraFadeFrom call, or null.
	/// </summary>
	public static Hashtable CameraFadeFromArgs
	{
		get;
		private set;
	}

	public static void CameraFadeAdd()
	{
		CameraFadeAdded = true;
	}

	public static void CameraFadeFrom(Hashtable args)
	{
		CameraFadeFromArgs = args;
	}
}
