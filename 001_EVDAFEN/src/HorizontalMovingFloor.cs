/*
 * Swings a floor left and right along a sine wave so that it sweeps the full level width. Start
 * picks the range and a starting phase, and Update advances the phase while the game is not paused
 * and the floor is intact.
 */
using EVDAFEN;
using UnityEngine;

public class HorizontalMovingFloor : SpecialFloorBehavior {

    protected float _movementCenterPoint;
    protected float _movementCycleAmplitude;
    protected float _movementCycleTime;
    protected float _movementCyclePeriod = 3f;

	protected void Start () {
	    var levelWidth = _myFloor.GameContext.TowerLayout.FullWidthInSegments*
	                     _myFloor.GameContext.TowerLayout.SegmentBaseWidth;
	    var levelLeft = -levelWidth / 2f;

        // MoveTo takes a left edge, so with level width 20 and floor width 4 the amplitude is 8,
        // the centre is -2, and the left edge ranges from -10 to 6.
        _movementCycleAmplitude = (levelWidth - _myFloor.Width) / 2f;
	    _movementCenterPoint = levelLeft + _movementCycleAmplitude;

	    if (_movementCycleAmplitude > 0f) {
	        _movementCycleTime = _movementCyclePeriod*(_myFloor.Left - levelLeft)/_movementCycleAmplitude;
	    }
	}

    protected void Update () {
	    if (_myFloor.GameContext.IsPaused) {
	        return;
	    }

        if (_myFloor.IsDisintegrated) {
	        return;
	    }

        _movementCycleTime += Time.deltaTime;
        _myFloor.MoveTo(new Vector2(_movementCenterPoint + Mathf.Sin(_movementCycleTime/_movementCyclePeriod*Mathf.PI)*_movementCycleAmplitude, _myFloor.Height));
	}
}
