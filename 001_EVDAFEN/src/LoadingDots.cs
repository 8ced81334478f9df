/*
 * Animates a loading text as a growing row of dots, adding one dot every Interval seconds of real
 * time and wrapping after DotCount steps.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(tk2dTextMesh))]
public class LoadingDots : MonoBehaviour
{
    public float Interval;
    public int DotCount;
	
	protected float lastDotChange;
	protected int currentDotCount;
	protected tk2dTextMesh textMesh;
	
	private void Start()
	{
		lastDotChange = Time.realtimeSinceStartup;
		currentDotCount = 0;
		textMesh = GetComponent<tk2dTextMesh>();
	}
	
	private void UpdateText()
	{
		textMesh.text = Repeat(" .", currentDotCount + 1);
		textMesh.Commit();
	}

	public string Repeat(string value, int repeatCount)
	{
		// Joining repeatCount+1 empty entries with value puts value between them repeatCount
		// times, so Repeat(" .", 3) gives " . . .".
		return String.Join(value, new String[repeatCount + 1]);
	}
	
	private void Update()
	{
		if (Time.realtimeSinceStartup > lastDotChange + Interval)
		{
			lastDotChange = Time.realtimeSinceStartup;
			// DotCount 3 cycles through 0, 1 and 2, showing one to three dots. DotCount must be
			// positive, because zero makes the modulo throw.
			currentDotCount = (currentDotCount + 1) % DotCount;
			UpdateText();
		}
	}
}
