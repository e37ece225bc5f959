// Stand-in for the Unity engine (UnityEngine): orthographic 2D cameras and the screen size; nothing is drawn.
namespace UnityEngine
{
	/// <summary>
	/// Screen size in pixels, set by the engine host.
	/// </summary>
	public static class Screen
	{
		public static int width { get { return EngineHost.Host.ScreenWidth; } }

		public static int height { get { return EngineHost.Host.ScreenHeight; } }
	}

	/// <summary>
	/// Orthographic camera looking down +z from its transform position, without rotation.
	/// </summary>
	public class Camera : Behaviour
	{
		/// <summary>
		/// The first live, active and enabled camera tagged "MainCamera".
		/// </summary>
		public static Camera main
		{
			get
			{
				foreach (Camera camera in Object.FindAllLive<Camera>())
					if (camera.isActiveAndEnabled && camera.tag == "MainCamera")
						return camera;
				return null;
			}
		}

		public float orthographicSize { get; set; } = 5f;

		/// <summary>
		/// Viewport rect on the screen, in screen fractions.
		/// </summary>
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

		/// <summary>
		/// Width over height of the camera's part of the screen.
		/// </summary>
		public float aspect
		{
			get { return (rect.width * Screen.width) / (rect.height * Screen.height); }
		}

		/// <summary>
		/// Pixel position to world; z is the distance in front of the camera.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Rect viewport = rect;
			float x = (position.x / Screen.width - viewport.x) / viewport.width;
			float y = (position.y / Screen.height - viewport.y) / viewport.height;
			Vector3 center = transform.position;
			return new Vector3(center.x + (x - 0.5f) * 2f * orthographicSize * aspect,
				center.y + (y - 0.5f) * 2f * orthographicSize,
				center.z + position.z);
		}

		/// <summary>
		/// World position to viewport fractions (0..1 across the view); z is the distance in front
		/// of the camera.
		/// </summary>
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 center = transform.position;
			return new Vector3((position.x - center.x) / (2f * orthographicSize * aspect) + 0.5f,
				(position.y - center.y) / (2f * orthographicSize) + 0.5f,
				position.z - center.z);
		}
	}
}
