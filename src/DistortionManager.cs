using UnityEngine;

namespace Pankapu
{
	/// <summary>
	/// Camera effect that draws the frame through the distortion shader while tracking the main
	/// camera.
	/// </summary>
	[RequireComponent(typeof(Camera))]
	[ExecuteInEditMode]
	public class DistortionManager : UnitySingleton<DistortionManager> 
	{
		/// <summary>
		/// Given shader.
		/// </summary>
		public Shader DistortionShader;

		/// <summary>
		/// Camera.
		/// </summary>
		private Camera m_camera;
		
		/// <summary>
		/// Material as a ressoiurce.
		/// </summary>
		private Material m_material;

		public float Amplitude = 10f;

		/// <summary>
		/// Awake.
		/// </summary>
		public override void AwakeImpl()
		{
			this.m_camera = GetComponent<Camera>();
			if (DistortionShader)
			{
				this.m_material = new Material(DistortionShader);
				// Amplitude is applied only once here; later inspector changes have no effect
				// until the material is rebuilt.
				this.m_material.SetFloat("_Amplitude",Amplitude);
				// Keeps the runtime material out of saved scenes, since this also runs in edit
				// mode.
				this.m_material.hideFlags = HideFlags.DontSave;
			}
		}
		
		/// <summary>
		/// OnEnable: makes again, as Awake does, the material OnDisable destroyed, since Awake does
		/// not run again.
		/// </summary>
		private void OnEnable()
		{
			if (!this.m_material)
				AwakeImpl();
		}
		
		/// <summary>
		/// Ondisable.
		/// </summary>
		private void OnDisable()
		{
			// Destroys immediately because this also runs in edit mode, where deferred Destroy is
			// not allowed.
			if (this.m_material) DestroyImmediate(this.m_material);
		}
		
		// Update is called once per frame
		void Update()
		{
		}
		
		/// <summary>
		/// OnPreCull event.
		/// </summary>
		private void OnPreCull() 
		{
			Camera camera = Camera.main;
			
			this.m_camera.transform.position = camera.transform.position;
			// Matches the main camera view height, adjusted for its viewport rect, so the
			// distortion lines up with the scene.
			this.m_camera.orthographicSize = camera.orthographicSize / camera.rect.size.y;
		}
		
		/// <summary>
		/// OnRenderImage event.
		/// </summary>
		/// <param name="source">Source.</param>
		/// <param name="destination">Destination.</param>
		public void OnRenderImage(RenderTexture source, RenderTexture destination)
		{
			Graphics.Blit(source, destination, this.m_material);
		}
	}
}
