/*
 * Free camera and time-scale controls over the paused game. EnterState sets the time scale to 0,
 * disables the tracking camera and records the camera's position. The button methods accumulate
 * offsets in move and rotate, and LateUpdate applies them every frame while this state is active.
 * LeaveState restores a time scale of 1 and re-enables the tracking camera.
 */
using UnityEngine;
using EVDAFEN;

/// <summary>
/// The main menu's state in which the player sees the Game State in the background.
/// </summary>
public class ScreenshotMenu : MenuState
{
    public GameContext GameContext;
    /// <summary>
    /// Captured on entry; LateUpdate sets the camera to this plus move.
    /// </summary>
    Vector3 originalPosition;
    public Camera cam;
    bool hidden;
    /// <summary>
    /// The immediate Translate calls in the move methods are overwritten in LateUpdate by
    /// originalPosition + move.
    /// </summary>
    Vector3 move;
    Vector3 rotate;
    /// <summary>
    /// Used as world units for moves and degrees for rotations per button press.
    /// </summary>
    const float step = 2;

    protected void Start()
    {
        base.Start();
    }

    public void Right()
    {
        move.x += step;
        cam.transform.Translate(step, 0, 0);
    }

    public void Left()
    {
        move.x -= step;
        cam.transform.Translate(-step, 0, 0);
    }

    public void Up()
    {
        move.y += step;
        cam.transform.Translate(0, step, 0);
    }

    public void Down()
    {
        move.y -= step;
        cam.transform.Translate(0, -step, 0);
    }

    public void Back()
    {
        move.z -= step;
        cam.transform.Translate(0, 0, -step);
    }

    public void Forward()
    {
        move.z += step;
        cam.transform.Translate(0, 0, step);
    }

    public void RotateRight()
    {
        // rotate is applied as absolute local Euler angles, not added to the camera's existing
        // rotation.
        rotate.y += step;
    }

    public void RotateLeft()
    {
        rotate.y -= step;
    }

    public void RotateUp()
    {
        rotate.x -= step;
    }

    public void RotateDown()
    {
        rotate.x += step;
    }

    public void RotateForward()
    {
        rotate.z -= step;
    }

    public void RotateBack()
    {
        rotate.z += step;
    }

    public void ResetRotation()
    {
        rotate = Vector3.zero;
    }

    public void ResetPosition()
    {
        move = Vector3.zero;
    }

    public void ResetCamera()
    {
        ResetRotation();
        ResetPosition();
    }

    public void Faster()
    {
        Time.timeScale += 0.1f;
        GameContext.IsPaused = false;
    }

    public void Slower()
    {
        // Clamped at 0; for example, a scale of 0.05 drops to 0 and pauses the game.
        Time.timeScale = Mathf.Max(0, Time.timeScale - 0.1f);
        if (Time.timeScale == 0)
        {
            GameContext.IsPaused = true;
        }
    }

    public void Stop()
    {
        Time.timeScale = 0;
        GameContext.IsPaused = true;
    }

    public void Resume()
    {
        MenuStateCollection.SwitchToState("Game", GamePseudoMenuState.GameAction.Resume);
    }

    protected void LateUpdate()
    {
        base.LateUpdate();
        if (MenuStateCollection.ActiveState == this)
        {
            cam.transform.position = originalPosition + move;
            cam.transform.localEulerAngles = rotate;
        }        
    }

    public void Hide()
    {
        // Toggles, so calling it twice shows the menu again.
        hidden = !hidden;
        GameObjectUtility.SetVisibleRecursively(transform, !hidden);
    }

    protected override void EnterState(object pExtraParameter)
    {
        gameObject.SetActive(true);
        OnEnteredState();

        Time.timeScale = 0;
        GameContext.TrackingCamera.enabled = false;
        originalPosition = cam.transform.position;
    }

    public override void LeaveState()
    {
        Time.timeScale = 1;
        GameContext.TrackingCamera.enabled = true;

        this.InvokeRealtime("OnLeftState", TweenOutBistates());
    }
    
    protected override void OnBack()
    {
        Resume();
    }
}
