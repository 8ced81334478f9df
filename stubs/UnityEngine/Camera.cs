// Part of the engine stand-in: a camera's settings, and point mapping as an orthographic camera; nothing is drawn.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		private const float Near = 0.3f;
		private const float Far = 1000f;

		private Matrix4x4 _projectionMatrix;
		private bool _customProjection;

		public Camera()
		{
			rect = new Rect(0f, 0f, 1f, 1f);
			clearFlags = CameraClearFlags.Skybox;
			cullingMask = -1;
			isOrthoGraphic = true;
			orthographicSize = 480f;
		}

		public Rect rect { get; set; }
		public CameraClearFlags clearFlags { get; set; }
		public int cullingMask { get; set; }
		public float depth { get; set; }
		public bool isOrthoGraphic { get; set; }
		// Half the view height in world units.
		public float orthographicSize { get; set; }

		// Width over height of the part of the screen the camera covers.
		private float Aspect
		{
			get
			{
				float h = Screen.height * rect.height;
				return h > 0f ? Screen.width * rect.width / h : 1f;
			}
		}

		// The orthographic projection of the current size, until a matrix is set.
		public Matrix4x4 projectionMatrix
		{
			get
			{
				if (_customProjection)
					return _projectionMatrix;
				Matrix4x4 m = new Matrix4x4();
				m.m00 = 1f / (orthographicSize * Aspect);
				m.m11 = 1f / orthographicSize;
				m.m22 = -2f / (Far - Near);
				m.m23 = -(Far + Near) / (Far - Near);
				m.m33 = 1f;
				return m;
			}
			set
			{
				_projectionMatrix = value;
				_customProjection = true;
			}
		}

		public void ResetProjectionMatrix()
		{
			_customProjection = false;
		}

		// Viewport (0..1 across the camera's view, z = distance in front) to world, centred on the camera.
		public Vector3 ViewportToWorldPoint(Vector3 pPosition)
		{
			Vector3 local = new Vector3((pPosition.x * 2f - 1f) * orthographicSize * Aspect, (pPosition.y * 2f - 1f) * orthographicSize, pPosition.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToViewportPoint(Vector3 pPosition)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (pPosition - transform.position);
			return new Vector3((local.x / (orthographicSize * Aspect) + 1f) * 0.5f, (local.y / orthographicSize + 1f) * 0.5f, local.z);
		}

		// Screen pixels (origin bottom left) to world, through the camera's rect on the screen.
		public Vector3 ScreenToWorldPoint(Vector3 pPosition)
		{
			float x = (pPosition.x - rect.x * Screen.width) / (rect.width * Screen.width);
			float y = (pPosition.y - rect.y * Screen.height) / (rect.height * Screen.height);
			return ViewportToWorldPoint(new Vector3(x, y, pPosition.z));
		}
	}
}
