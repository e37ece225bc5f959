using UnityEngine;
using NSConstants;

namespace Pankapu
{
	/// <summary>
	/// Camera effect that draws the frame through the darken shader while tracking the main camera.
	/// </summary>
	[ExecuteInEditMode]
	[RequireComponent(typeof(Camera))]
	public class DarkenManager : UnitySingleton<DarkenManager> 
	{
		#region Attributes

		/// <summary>
		/// Given shader.
		/// </summary>
		public Shader DarkenShader;
		
		/// <summary>
		/// Camera.
		/// </summary>
		private Camera m_camera;
		
		/// <summary>
		/// Material as a ressoiurce.
		/// </summary>
		private Material m_material;
		
		#endregion

		#region Methods

		/// <summary>
		/// Awake.
		/// </summary>
		public override void AwakeImpl() 
		{
			this.m_camera = GetComponent<Camera>();
			// Without a shader no material is made; Blit then copies the image unchanged.
			if (DarkenShader)
			{
				this.m_material = new Material(DarkenShader);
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
			// Divides by the main camera viewport height so this full-screen camera covers the
			// same world area; for example, size 5 with rect height 0.5 gives 10.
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

		#endregion Methods
	}
}
