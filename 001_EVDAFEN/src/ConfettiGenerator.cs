/*
 * On every milestone, moves one pre-instantiated confetti effect to a camera-relative height,
 * plays all its child particle systems and plays a sound.
 */
using UnityEngine;
using EVDAFEN;

public class ConfettiGenerator : MonoBehaviour
{
	public Camera GameCamera;
	public MilestoneDetector MilestoneDetector;
	public Transform FullFloorParticle;
	
	public AudioClip SoundEffect;
	
	private Transform _fullFloorParticle;
	
	protected void Awake()
	{
		// Instantiated once in Awake and reused for every milestone rather than spawned each time.
		_fullFloorParticle = Instantiate(FullFloorParticle) as Transform;
		MilestoneDetector.MilestoneReached += OnMilestoneReached;
	}
	
	protected void OnMilestoneReached(int pMilestone, float pHeight)
	{
		// Placed 4 world units above the y that GetYPosAtBottomOfTheScreen returns, with x and z
		// at zero.
		_fullFloorParticle.transform.position = Vector3.up * (GetYPosAtBottomOfTheScreen() + 4.0f);
		
		foreach(var system in _fullFloorParticle.GetComponentsInChildren<ParticleSystem>())
			system.Play();

		Audio.Play(SoundEffect);
	}

	protected float GetYPosAtBottomOfTheScreen()
	{
		// Converts the screen point (0, Screen.height), using the camera's z position as depth,
		// and keeps only the world y.
		return GameCamera.ScreenToWorldPoint(new Vector3(0, Screen.height, GameCamera.transform.position.z)).y;
	}

}
