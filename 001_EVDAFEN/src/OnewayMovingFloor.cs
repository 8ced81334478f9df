/*
 * Slides a floor steadily in one random direction at 4.5 to 7 units per second. The floor wraps to
 * the opposite side once it has fully passed an edge lying 2 units beyond the level on each side.
 * A mirrored floor moves toward +x. Start places the left edge at random within the wrap range.
 */
using System;
using EVDAFEN;
using UnityEngine;

public class OnewayMovingFloor : SpecialFloorBehavior {

	private float _velocity;

	protected void Start () {
	    var facingLeft = UnityEngine.Random.value < 0.5f;
	    _myFloor.SetMirrored(facingLeft);
		_velocity = (facingLeft ? 1 : -1) * (UnityEngine.Random.value * 2.5f + 4.5f);

	    var outerLevelWidth = _myFloor.GameContext.TowerLayout.FullWidthInSegments * _myFloor.GameContext.TowerLayout.SegmentBaseWidth + 4f;

        var placementWith = outerLevelWidth + _myFloor.Width;
	    _myFloor.MoveTo(new Vector3(-outerLevelWidth/2f - _myFloor.Width + UnityEngine.Random.value*placementWith, _myFloor.Height));
	}

    protected void Update () {
        var outerLevelWidth = _myFloor.GameContext.TowerLayout.FullWidthInSegments * _myFloor.GameContext.TowerLayout.SegmentBaseWidth + 4f;

        if (_myFloor.GameContext.IsPaused) {
	        return;
	    }

        if (_myFloor.IsDisintegrated) {
	        return;
	    }

        _myFloor.MoveBy(new Vector2(_velocity * Time.deltaTime, 0f));

        if (_velocity < 0) {
            // With an outer width of 24 and a floor width of 4, a Right below -12 triggers a shift
            // of +28, so the floor re-enters from the right.
            if (_myFloor.Right < -outerLevelWidth / 2f) {
                _myFloor.MoveBy(new Vector2(outerLevelWidth + _myFloor.Width, 0));
            }
        }
        else {
            if (_myFloor.Left > outerLevelWidth / 2f) {
                _myFloor.MoveBy(new Vector2(-(outerLevelWidth + _myFloor.Width), 0));
            }
        }
	}
}
