/*
 * Base for tutorial pages with empty OnEntered and OnLeft hooks; subclasses use Menu, which must
 * be assigned before those hooks run.
 */
using UnityEngine;
using EVDAFEN;

public class TutorialPage : MonoBehaviour 
{
	protected string PostFix
	{
		// Suffix appended to text keys when the profile uses touch control.
		get { return PlayerProfileRegistry.Instance.ActiveProfile.UseTouchControl ? "_touch" : string.Empty; }
	}
	
	[HideInInspector]
	public TutorialMenuState Menu;
	
	protected void Start () 
	{
	}

	protected void Update () 
	{
	}
	
	public virtual void OnEntered()
	{
		
	}
	
	public virtual void OnLeft()
	{
		
	}
}
