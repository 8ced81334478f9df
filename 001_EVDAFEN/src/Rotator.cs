/*
 * Spins the object every frame by Speed degrees per second about its local axes.
 */
using UnityEngine;

public class Rotator : MonoBehaviour {
	
	public Vector3 Speed;
	
	void Update () {
		transform.Rotate(Speed*Time.deltaTime, Space.Self);
	}
}
