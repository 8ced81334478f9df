using System;
using UnityEngine;

/// <summary>
/// Visually modifies a Floor and turns it into a ghost floor.
/// Ghost floors 
///  * are only visible for a while as they fade in and out.
///  * Do not solidize a player until they're solid
/// </summary>
public class GhostFloor : SpecialFloorBehavior {

    private const float FadePeriod = 4f;
    private const float VisibleTimeNormalized = 1f;
    private const float MaxAlpha = 0.8f;

    private Material _myMaterial;
    private float _fadingTimer;

	protected void Start () {
	    int myLevel = _myFloor.GameContext.TowerLayout.GetFloorLevelAtHeight(_myFloor.Height);
	    _fadingTimer = (myLevel % 2) * 0.5f + UnityEngine.Random.value * 0.25f;

        // Copy the material of the floor to give us our own
	    _myMaterial = (Material) Instantiate(_myFloor.SegmentMetadata[0].Segment.renderer.sharedMaterial);
        for(int i = 0; i < _myFloor.SegmentMetadata.Count; ++i) {
	        _myFloor.SegmentMetadata[i].Segment.renderer.sharedMaterial = _myMaterial;
	    }

    }


	protected void Update ()
	{
	    if (_myFloor.GameContext.IsPaused) {
	        return;
	    }

        if (_myFloor.IsDisintegrated) {
	        return;
	    }

        _fadingTimer = (_fadingTimer + Time.deltaTime / FadePeriod) % 1f;
	    float a = 0f;
	    if (_fadingTimer < VisibleTimeNormalized) {
	        a = _myFloor.Skin.AnimationCurve.Evaluate(_fadingTimer / VisibleTimeNormalized);
	    }

	    // Check if a player is around and if so, make less visible.
	    float playerHeight = _myFloor.GameContext.Player.Movement.Position.y;
	    float diff = Mathf.Abs(playerHeight - _myFloor.Height);
	    if (playerHeight > _myFloor.Height) {
	        a *= 1f - Mathf.Clamp01(diff / 16f);
	    }
        else {
	        a *= 1f - Mathf.Clamp01(diff / 6f);
	    }

		// Fade our material
	    _myMaterial.color = new Color(1f,1f,1f, MaxAlpha * a);

	    // visibility determines our solid property
		_myFloor.IsSolid = a > 0f;
	}
}
