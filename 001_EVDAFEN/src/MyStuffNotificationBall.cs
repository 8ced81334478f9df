using System;
using UnityEngine;

/// <summary>
/// The badge on the MyStuff button that tells the player there is something new to get.
/// </summary>
public class MyStuffNotificationBall : MonoBehaviour
{
	public void Refresh()
	{
		throw new NotImplementedException("issue #4");
	}

	public void Hide()
	{
		throw new NotImplementedException("issue #4");
	}
}
