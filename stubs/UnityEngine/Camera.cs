// Stand-in for the Unity engine, written for this project: a camera; nothing is rendered, its settings are kept (a render into a
// texture is listed in the draw list with the camera's turn).
namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1,
		SolidColor = 2,
		Depth = 3,
		Nothing = 4
	}

	public class Camera : Behaviour
	{
		float m_aspect = -1f;

		public static Camera main
		{
			get
			{
				foreach (Camera c in FindObjectsOfType<Camera>())
					if (c.enabled && c.CompareTag("MainCamera"))
						return c;
				return null;
			}
		}

		public static Camera mainCamera { get { return main; } }
		public static Camera[] allCameras { get { return System.Array.FindAll(FindObjectsOfType<Camera>(), c => c.enabled); } }

		public RenderTexture targetTexture { get; set; }
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public int cullingMask { get; set; } = -1;
		public float depth { get; set; }
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
		public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

		// Width over height of the output, unless set.
		public float aspect
		{
			get { return m_aspect > 0f ? m_aspect : pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight; }
			set { m_aspect = value; }
		}

		public void ResetAspect() { m_aspect = -1f; }

		// There is no renderer: a render into a texture is listed with the camera's turn (yaw and pitch in degrees).
		public void Render()
		{
			if (targetTexture == null)
				return;
			Vector3 e = transform.eulerAngles;
			EngineHost.Record(new DrawCommand { kind = "view", name = targetTexture.name,
				text = "yaw " + Mathf.RoundToInt(e.y) % 360 + " pitch " + Mathf.RoundToInt(e.x) % 360 });
		}
	}
}
