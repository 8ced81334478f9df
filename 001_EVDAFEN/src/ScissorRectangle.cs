/*
 * Limits a camera's rendering to a normalized viewport rectangle while keeping the projection it
 * would have over the full screen, so the rectangle crops the view instead of squashing it.
 * Refresh applies the rectangle, and OnPreCull calls Refresh again whenever Rectangle (with
 * positive size) or Scale changes. The component also runs in the editor.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public sealed class ScissorRectangle : MonoBehaviour
{
    public Rect Rectangle = new Rect(0.0f, 0.0f, 1.0f, 1.0f);
    [HideInInspector]
    public float Scale = 1.0f;

    private Rect _lastSeenRectangle = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
    private float _oldScale = 1.0f;


    private void Awake()
    {
        Refresh();
    }
    
    
     public static void SetScissorRectangle(Camera pCamera, Rect pRectangle, float pScale)
    {
        // In the scaled overload, x is measured in units of pScale times the screen aspect and y
        // in units of pScale, both centred on 0.5. On a 2:1 screen with scale 1, a rect at x 0
        // with width 1 maps to x 0.25 with width 0.5.
        float screenAspect = pScale * Screen.width / Screen.height;

        Rect fallbackRect = new Rect(
            0.5f + (pRectangle.x - 0.5f) / screenAspect,
            0.5f + (pRectangle.y - 0.5f) / pScale,
            pRectangle.width / screenAspect,
            pRectangle.height / pScale
        );

        Rect adjustedRect = fallbackRect;

        // Clips the rect to 0..1 so the matrices describe only the visible part; for example, x
        // -0.2 with width 0.5 becomes x 0 with width 0.3.
        if (adjustedRect.x < 0)
        {
            adjustedRect.width += adjustedRect.x;
            adjustedRect.x = 0;
        }

        if (adjustedRect.y < 0)
        {
            adjustedRect.height += adjustedRect.y;
            adjustedRect.y = 0;
        }

        adjustedRect.width = Mathf.Min(1.0f - adjustedRect.x, adjustedRect.width);
        adjustedRect.height = Mathf.Min(1.0f - adjustedRect.y, adjustedRect.height);

        // Takes the projection for the full viewport before narrowing rect, because the automatic
        // projection depends on the camera's aspect.
        pCamera.rect = new Rect(0.0f, 0.0f, 1.0f, 1.0f);
        pCamera.ResetProjectionMatrix();
        Matrix4x4 originalMatrix = pCamera.projectionMatrix;

        pCamera.rect = fallbackRect;

        // Scales by 1/size and translates in clip space so the clipped region fills the narrowed
        // viewport. With x 0.25 and width 0.5, the scale is 2 and the offsets +1 and -1 cancel, so
        // clip x -0.5..0.5 stretches to -1..1.
        Matrix4x4 scaleMatrix = Matrix4x4.TRS(
            new Vector3(1.0f / adjustedRect.width - 1.0f, 1.0f / adjustedRect.height - 1.0f, 0.0f),
            Quaternion.identity,
            new Vector3(1.0f / adjustedRect.width, 1.0f / adjustedRect.height, 1.0f)
        );

        Matrix4x4 translateMatrix = Matrix4x4.TRS(
            new Vector3(-adjustedRect.x * 2.0f / adjustedRect.width, -adjustedRect.y * 2.0f / adjustedRect.height, 0.0f),
            Quaternion.identity,
            Vector3.one
        );

        pCamera.projectionMatrix = translateMatrix * scaleMatrix * originalMatrix;
    }


    /// <summary>
    /// In the unscaled overload, pRectangle is already in viewport fractions and is used as is.
    /// </summary>
    public static void SetScissorRectangle(Camera pCamera, Rect pRectangle)
    {
        Rect adjustedRect = pRectangle;

        if (adjustedRect.x < 0)
        {
            adjustedRect.width += adjustedRect.x;
            adjustedRect.x = 0;
        }

        if (adjustedRect.y < 0)
        {
            adjustedRect.height += adjustedRect.y;
            adjustedRect.y = 0;
        }

        adjustedRect.width = Mathf.Min(1.0f - adjustedRect.x, adjustedRect.width);
        adjustedRect.height = Mathf.Min(1.0f - adjustedRect.y, adjustedRect.height);

        pCamera.rect = new Rect(0.0f, 0.0f, 1.0f, 1.0f);
        pCamera.ResetProjectionMatrix();
        Matrix4x4 originalMatrix = pCamera.projectionMatrix;

        pCamera.rect = pRectangle;

        Matrix4x4 scaleMatrix = Matrix4x4.TRS(
            new Vector3(1.0f / adjustedRect.width - 1.0f, 1.0f / adjustedRect.height - 1.0f, 0.0f),
            Quaternion.identity,
            new Vector3(1.0f / adjustedRect.width, 1.0f / adjustedRect.height, 1.0f)
        );

        Matrix4x4 translateMatrix = Matrix4x4.TRS(
            new Vector3(-adjustedRect.x * 2.0f / adjustedRect.width, -adjustedRect.y * 2.0f / adjustedRect.height, 0.0f),
            Quaternion.identity,
            Vector3.one
        );

        pCamera.projectionMatrix = translateMatrix * scaleMatrix * originalMatrix;
    }


    private void OnPreCull()
    {
        // A rectangle change with zero or negative size is not applied by itself, but a Scale
        // change refreshes regardless.
        if ((this._lastSeenRectangle != this.Rectangle && Rectangle.height > 0 && Rectangle.width > 0) || _oldScale != this.Scale)
        {
            Refresh();
        }
    }


    /// <summary>
    /// Records what was applied, so OnPreCull rebuilds the matrices only when something changes.
    /// </summary>
    public void Refresh()
    {
        ScissorRectangle.SetScissorRectangle(camera, Rectangle, Scale);
        _oldScale = Scale;
        this._lastSeenRectangle = Rectangle;
    }
}
