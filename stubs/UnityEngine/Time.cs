// Stand-in for the Unity engine (UnityEngine): Time, advanced by a fixed step on each host frame.
namespace UnityEngine
{
	public static class Time
	{
		internal const float Step = 1f / 60f;

		internal static double s_time;
		internal static int s_frameCount;

		public static float deltaTime
		{
			get { return Step; }
		}

		public static float time
		{
			get { return (float)s_time; }
		}

		public static int frameCount
		{
			get { return s_frameCount; }
		}

		internal static void Reset()
		{
			s_time = 0;
			s_frameCount = 0;
		}
	}
}
