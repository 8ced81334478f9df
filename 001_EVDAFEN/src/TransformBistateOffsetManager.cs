using UnityEngine;

/// <summary>
/// Utility class to simplify positioning of UI elements in a way that adapts to various device aspect ratios.
/// Given an orthographic UI camera, this object maintains a readonly parameter
/// "CornerOffset" that can be added to the positions of corner-anchored bistates.
/// Offsets for the various states are applied through the alignment anchor
/// parameters on bistates.
/// </summary>
public class TransformBistateOffsetManager : MonoBehaviour
{
    // when the aspect ratio (width / height) of the screen differs from this, apply offsets to compensate
    private static readonly float DesiredAspectRatio = 0.6666667f;

    // Camera whose parameters will be used to compute the corner offsets.
    // The given camera should be orthographic.
    public Camera UICamera;
        
    private Vector3 _cornerOffset = Vector3.zero;
    
    private static TransformBistateOffsetManager _instance;
    
    private float _lastSeenAspectRatio = -1f;
    
    /// <summary>
    /// Updates the corner offset exposed by this object and remembers the aspect ratio it was computed for.
    /// </summary>
    private void UpdateOffsets()
    {
        if (UICamera != null)
        {
            _cornerOffset = GetCornerOffsetForCamera(UICamera);
            _lastSeenAspectRatio = (float) Screen.width / Screen.height;
        }
    }
    
    public static Vector3 GetCornerOffsetForCamera(Camera pCamera)
    {
        Vector3 result = Vector3.zero;
        float ar = (float) Screen.width / Screen.height;
        
        // distance from the center of the view to its top-right corner
        result = pCamera.ViewportToWorldPoint(new Vector3(1.0f, 1.0f, 0f)) - pCamera.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 0f));
        
        if (ar > DesiredAspectRatio)
        {
            result.x -= result.x*(DesiredAspectRatio/ar);
            result.y = 0;
        }
        else if (ar < DesiredAspectRatio )
        {
            result.x = 0;
            result.y -= result.y*(ar/DesiredAspectRatio);
        }
        else
        {
            result.x = result.y = 0;
        }
        
        return result;
    }
    
    public static Vector3 CornerOffset
    {
        get
        {
            if (_instance == null)
            {
                var go = GameObject.Find("TransformBistateOffsetManager");
                if (go != null)
                {
                    _instance = go.GetComponent<TransformBistateOffsetManager>();
                }
            }
            if (_instance != null)
            {
                if (_instance._lastSeenAspectRatio != ( (float) Screen.width / Screen.height))
                {
                    _instance.UpdateOffsets();
                }
                return _instance._cornerOffset;
            }
            return Vector3.zero;
        }
    }
}
