/*
 * On each landing, pushes the player sideways at 32 toward the level centre (+x for a centre at
 * exactly 0), makes the player jump to maximum height and plays the bump animation.
 */
using EVDAFEN;
using UnityEngine;

public class TiltBumperFloor : SpecialFloorBehavior {

    private float _direction;

	protected void Start () {
	    _myFloor.PlayerLandedOn += OnPlayerLandedOn;
	    _direction = (_myFloor.Left + _myFloor.Right)/2f > 0 ? -1 : 1;
	    _myFloor.SetMirrored(_direction>0);
	}

    protected void OnDestroy() {
        if (_myFloor) {
            _myFloor.PlayerLandedOn -= OnPlayerLandedOn;
        }
    }

    protected void OnPlayerLandedOn(Player pPlayer) {
        pPlayer.Movement.ApplyForcedVelocity(new Vector2(_direction * 32f, 0f), 0.5f);
        pPlayer.Movement.JumpMaxHeight();
	    PlayAnimation("bump");
	}
}
