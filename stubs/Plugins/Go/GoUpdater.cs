// Stand-in for GoKit's hidden driver object: advances the running Go tweens once a frame.
using UnityEngine;

public class GoUpdater : MonoBehaviour
{
	private float _lastRealTime;

	private void Awake()
	{
		_lastRealTime = Time.realtimeSinceStartup;
	}

	private void Update()
	{
		float now = Time.realtimeSinceStartup;
		float realDelta = now > _lastRealTime ? now - _lastRealTime : 0f;
		_lastRealTime = now;
		Go.Advance(Time.deltaTime, realDelta);
	}
}
