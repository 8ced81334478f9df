/*
 * Copies NumberToTest into a private field in Update whenever the inspector value changes.
 */
using UnityEngine;

public class Test : MonoBehaviour
{
	public int NumberToTest;
	int _numberToTest = -1;
	
	void Update()
	{
		if(NumberToTest != _numberToTest)
		{
			_numberToTest = NumberToTest;
		}
	}
}
