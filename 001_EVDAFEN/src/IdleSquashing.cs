using UnityEngine;

/// <summary>
/// Idle squash animation of a pickup; pickups switch it off while they are locked.
/// </summary>
public class IdleSquashing : MonoBehaviour
{
}
