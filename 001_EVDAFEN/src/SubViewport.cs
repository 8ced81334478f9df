/*
 * Draws the layers in LayerMask through an extra camera, clipped to a world-space rectangle offset
 * from this object. On its first call, Refresh creates the camera as a child with the reference
 * camera's projection. On every LateUpdate it realigns the camera and turns the rectangle's
 * corners into reference-camera viewport coordinates for the scissor rectangle.
 */
using UnityEngine;

public class SubViewport: MonoBehaviour
{
	public Rect Rectangle;
	public Camera ReferenceCamera;
	public LayerMask LayerMask;
	private Camera _subCamera;
	
	private void Awake()
	{
	}
	
	public void Refresh()
	{
		if (_subCamera == null)
		{
			GameObject cameraObject = new GameObject("Camera");
			cameraObject.transform.parent = transform;
			
			_subCamera = cameraObject.AddComponent<Camera>();
			// With a depth-only clear, the reference camera's image stays behind what this camera
			// draws.
			_subCamera.clearFlags = CameraClearFlags.Depth;
			
			_subCamera.isOrthoGraphic = ReferenceCamera.isOrthoGraphic;
			_subCamera.orthographicSize = ReferenceCamera.orthographicSize;
			
			_subCamera.rect = ReferenceCamera.rect;
			_subCamera.cullingMask = LayerMask;
			_subCamera.ResetProjectionMatrix();
			
			// One higher depth makes this camera render after the reference camera.
			_subCamera.depth = ReferenceCamera.depth + 1.0f;
		}

		_subCamera.transform.position = ReferenceCamera.transform.position;		
		
		Vector3 pos = transform.position;
		
		// For example, an object at (2,3) with a Rectangle of (-1,-1,4,2) gives a min of (1,2) and
		// a max of (5,4).
		Vector3 min = new Vector3(pos.x + Rectangle.x, pos.y + Rectangle.y, pos.z);
		Vector3 max = min + new Vector3(Rectangle.width, Rectangle.height, 0);
		
		Vector3 minCameraViewport = ReferenceCamera.WorldToViewportPoint(min);
		Vector3 maxCameraViewport = ReferenceCamera.WorldToViewportPoint(max);
		
		ScissorRectangle.SetScissorRectangle(_subCamera, new Rect(minCameraViewport.x, minCameraViewport.y, 
				maxCameraViewport.x - minCameraViewport.x, maxCameraViewport.y - minCameraViewport.y));
	}
	
	private void LateUpdate()
	{
		Refresh();		
	}
	
	private void OnDrawGizmos()
	{
		Gizmos.color = Color.white;
		// The gizmo outlines the same rectangle that Refresh clips to, centred on its middle.
		Gizmos.DrawWireCube(transform.position + new Vector3(Rectangle.x, Rectangle.y, 0) + new Vector3(Rectangle.width / 2, Rectangle.height / 2, 0), new Vector3(Rectangle.width, Rectangle.height, 0));	
	}
	
}
