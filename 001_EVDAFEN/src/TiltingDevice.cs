/*
 * On-screen phone indicator that mirrors a PlayerController's tilt. Update feeds the followed
 * controller's TiltInput into the setter, which picks one of five sprites and, in tilt mode,
 * rotates the transform. Show and Hide tween it through TransformBistate, and Hide also resets
 * rotation and stops following.
 */
using UnityEngine;
using EVDAFEN;

public class TiltingDevice : MonoBehaviour 
{
	const float ThresholdSmall = 0.05f;
	const float ThresholdLarge = 0.25f;
	
	tk2dSprite _mySprite;
	TransformBistate _myBistate;
	PlayerController _followingController;

	public bool UseTouchControl;
	
	public float TiltInput
	{
		set 
		{
			if(_mySprite != null)
			{
				string spriteName = "t_phone_";
				if(UseTouchControl)
				{
					spriteName += "touch_";
				}
				
				// Bands: below -0.25 left2, below -0.05 left1, below 0.05 center, below 0.25
				// right1, otherwise right2; e.g. 0.1 selects right1.
				if(value < -ThresholdLarge)
					spriteName += "left2";
				else if(value < -ThresholdSmall)
					spriteName += "left1";
				else if(value < ThresholdSmall)
					spriteName += "center";
				else if(value < ThresholdLarge)
					spriteName += "right1";
				else
					spriteName += "right2";
					
				if(UseTouchControl)
				{
					transform.localRotation = Quaternion.identity;
				}
				else
				{
					// Tilts 30 degrees per unit of input, opposite in sign; e.g. an input of 0.5
					// gives -15 degrees.
					transform.localEulerAngles = new Vector3(0f, 0f, -value * 30f);
				}
				
				_mySprite.spriteId = _mySprite.collection.GetSpriteIdByName(spriteName);
			}
		}
	}
	
	public void FollowController(PlayerController pController)
	{
		_followingController = pController;
	}
	
	public void Show()
	{
		_myBistate.TweenIn();
	}
	
	public void Hide()
	{
		transform.localRotation = Quaternion.identity;
		_myBistate.TweenOut();
		FollowController(null);
	}
	
	void Awake()
	{
		_mySprite = GetComponent<tk2dSprite>();
		_myBistate = GetComponent<TransformBistate>();
		// Runs the setter once so the sprite starts on a center frame.
		TiltInput = 0f;
	}
	
	void Update()
	{
		if(_followingController != null)
		{
			TiltInput = _followingController.TiltInput;
		}
	}
}
