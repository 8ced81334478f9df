/*
 * Spins the object about its local z axis, adding AngularVelocity times the frame's delta time to
 * a running angle every frame.
 */
using UnityEngine;

public class AutoRotate : MonoBehaviour
{
	public float AngularVelocity = 0f;

	private float _angle = 0f;
	private Transform _myTransform;

	void Awake()
	{
		_myTransform = transform;
	}

	void Update()
	{
		_angle += AngularVelocity * Time.deltaTime;

		_myTransform.localEulerAngles = new Vector3( 0f, 0f, _angle );
	}
}
