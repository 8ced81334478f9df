/*
 * Shows a modal message with one or two buttons, spoken by a talking head and optionally shown
 * with an icon. EnterState reads a Parameters object and Setup lays out the button sprites,
 * labels, icon and head height, then starts the speech. The buttons stay hidden until the head
 * raises FinishedSpeaking, which is wired up once in Awake. A click passes the button index to the
 * caller's callback, asks MenuStateCollection to hide the popup and clears the stored parameters.
 */
using UnityEngine;
using System;

using EVDAFEN;

public class MessagePopup : MenuState {
	
	public tk2dButton[] Buttons;
	public tk2dTextMesh[] ButtonTexts;
	
	public TutorialTalkingHead TalkingHead;
	
	/// <summary>
	/// Y positions for the talking head: the high one is used with no icon, and the low one makes
	/// room when an icon is shown.
	/// </summary>
	public float HeadHighPosition = -2.2F;
	public float HeadLowPosition = -6.0F;
	
	public tk2dSprite Icon;
	public TransformBistate IconContainer;
	
	public class Parameters
	{
		public string Message;
		public int ButtonCount;
		public string[] ButtonLabels;
		
		public tk2dSpriteCollectionData IconCollection;
		public string IconName;
		public float IconScale = 1.0F;
		
		/// <summary>
		/// Receives the clicked button index. In MakeYesNo, 0 is No and 1 is Yes. ButtonClicked
		/// ignores the returned bool.
		/// </summary>
		public Func<int, bool> ButtonCallback;
		
		/// <summary>
		/// Builds a single-button popup. A null or empty pOk falls back to the localized "gn_ok"
		/// label.
		/// </summary>
		public static Parameters MakeMessage(string pMessage, Func<int, bool> pButtonCallback, string pOk=null)
		{
			return new Parameters {
				Message = pMessage,
				ButtonCount = 1,
				ButtonLabels = new string[]{ string.IsNullOrEmpty(pOk) ? LanguageManager.Instance.GetText("gn_ok") : pOk},
				ButtonCallback = pButtonCallback
			};
		}
		
		/// <summary>
		/// Labels are ordered No then Yes, so they line up with the red button 0 and the green
		/// button 1 in Setup.
		/// </summary>
		public static Parameters MakeYesNo(string pMessage, Func<int, bool> pButtonCallback)
		{
			return new Parameters {
				Message = pMessage,
				ButtonCount = 2,
				ButtonLabels = new string[]{ LanguageManager.Instance.GetText("gn_no"), LanguageManager.Instance.GetText("gn_yes") },
				ButtonCallback = pButtonCallback
			};
		}
	}
	
	Parameters _parameters;
	
	void Awake()
	{
		TalkingHead.FinishedSpeaking += OnFinishedSpeaking;
	}
	
	protected override void EnterState(object pExtraParameter)
	{
		_parameters = pExtraParameter as Parameters;
		
		if(_parameters == null)
		{
			Debug.LogError("Popup state did not get appropriate parameters");
		}
		else
		{
			Setup(_parameters);	
		}
		
		// Runs even when the parameters are missing, so the state still finishes entering.
		float delay = TweenInBistates();
		Invoke("OnEnteredState", delay);
	}
	
	void Setup(Parameters pParams)
	{
		// Every button starts hidden. OnFinishedSpeaking later tweens in only the first
		// ButtonCount of them.
		foreach(var b in Buttons)
		{
			b.GetComponent<TransformBistate>().SnapOut();	
		}
		
		// One button is green. With two, index 0 is red and index 1 is green. Any other count logs
		// an error and returns here, which skips the labels, icon, head and speech.
		if(pParams.ButtonCount == 1)
		{
			Buttons[0].buttonUpSprite = 
			Buttons[0].buttonDownSprite = 
			Buttons[0].buttonPressedSprite = "btn_small_green";
			
			Buttons[0].RecalculateStateSprites();
		}
		else if(pParams.ButtonCount == 2)
		{			
			Buttons[0].buttonUpSprite = 
			Buttons[0].buttonDownSprite = 
			Buttons[0].buttonPressedSprite = "btn_small_red";
			
			Buttons[0].RecalculateStateSprites();
			
			Buttons[1].buttonUpSprite = 
			Buttons[1].buttonDownSprite = 
			Buttons[1].buttonPressedSprite = "btn_small_green";
			
			Buttons[1].RecalculateStateSprites();
		}
		else
		{
			Debug.LogError("Button count must be either 1 or 2");
			return;	
		}
		
		// Loops over ButtonLabels, not ButtonCount, and writes one ButtonTexts entry per label.
		for(int i=0; i<pParams.ButtonLabels.Length; ++i)
		{
			ButtonTexts[i].text = pParams.ButtonLabels[i].ToUpper();
			ButtonTexts[i].ScaleToFit(2.75F);
			ButtonTexts[i].Commit();
		}
		
		var headTween = TalkingHead.GetComponent<TransformBistate>();
		
		if(pParams.IconCollection != null && !string.IsNullOrEmpty(pParams.IconName))
		{
			IconContainer.TweenIn();
			Icon.SwitchCollectionAndSprite(pParams.IconCollection, pParams.IconCollection.GetSpriteIdByName(pParams.IconName));
			Icon.scale = Vector3.one * pParams.IconScale;
			
			// Sets the in and out Y to the same value, so the head's own tween never moves it
			// vertically. ApplyChanges and SnapOut then place it there straight away.
			headTween.InState.Position.y = headTween.OutState.Position.y = HeadLowPosition;
		}
		else
		{
			IconContainer.SnapOut();	
			
			headTween.InState.Position.y = headTween.OutState.Position.y = HeadHighPosition;
		}
		
		headTween.ApplyChanges();
		headTween.SnapOut();
		
		// Speaking ends by raising FinishedSpeaking, which reveals the buttons.
		TalkingHead.Speak(pParams.Message);

	}
	
	void OnFinishedSpeaking()
	{
		for(int i=0; i<_parameters.ButtonCount; ++i)
		{
			var button = Buttons[i];
			var tween = button.GetComponent<TransformBistate>();
			tween.TweenIn();
		}
		
	}
	
	public override void LeaveState()
	{
		TalkingHead.Hide();
		
		// Uses the same icon test as Setup, so the container tweens out only if it was tweened in.
		if(_parameters.IconCollection != null && !string.IsNullOrEmpty(_parameters.IconName))
		{
			IconContainer.TweenOut();
		}
		
		// Waits a fixed 0.45 s instead of a measured tween time before reporting that the state
		// has been left.
		Invoke("OnLeftState", 0.45F);
	}
	
	void ButtonClicked(int pIndex)
	{
		// Ignores clicks while a state switch is running, so a second tap during the transition
		// cannot run the callback twice.
		if(MenuStateCollection.IsSwitchingStates) return;
		
		if(_parameters != null && _parameters.ButtonCallback != null)
		{
			_parameters.ButtonCallback(pIndex);
		}
		
		// Runs after the callback, so a callback that itself switches state still gets the popup
		// hidden afterwards.
		MenuStateCollection.HidePopup();

		_parameters = null;
	}
	
	void Button0Clicked()
	{
		ButtonClicked(0);
	}
	
	void Button1Clicked()
	{
		ButtonClicked(1);
	}
	
	/// <summary>
	/// Back acts as button 0, which is OK on a single-button popup and No on a yes/no popup.
	/// </summary>
	protected override void OnBack()
	{
		Button0Clicked();
	}
}
