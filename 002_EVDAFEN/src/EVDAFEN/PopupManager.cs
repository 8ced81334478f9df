/*
 * Shows Android popups through Prime31 Etcetera, plus a dummy manager that ignores every request
 * and never calls back. The Android manager stores the caller's callback, and button labels for
 * alerts, then shows the native dialog. Its handlers for Etcetera's static events call the stored
 * callback once and then clear it. Only one pending callback of each kind exists: a new request
 * replaces the earlier one, and an event arriving with none stored is ignored. Etcetera reports
 * the pressed button's text, which is matched back to an index.
 */
using UnityEngine;
using EVDAFEN;

namespace EVDAFEN
{
	/// <summary>
	/// Native popups: messages with one or two buttons and text prompts. Instance is made once and
	/// picks the implementation for the platform.
	/// </summary>
	public abstract class PopupManager
	{
		private static PopupManager _instance;

		/// <summary>
		/// Gets the index of the pressed button, or -1 when it is not known.
		/// </summary>
		public delegate void MessageCallback(int pButtonIndex);
		public delegate void SingleFieldPromptCallback(bool pOk, string pText);
		public delegate void DoubleFieldPromptCallback(bool pOk, string pText1, string pText2);

		public static PopupManager Instance
		{
			get
			{
				if (null == _instance)
				{
					if (Application.platform == RuntimePlatform.Android)
					{
						_instance = new AndroidPopupManager();
					}
					else
					{
						_instance = new DummyPopupManager();
					}
				}

				return _instance;
			}
		}

		public abstract void ShowMessageWithButton(string pTitle, string pMsg, string pBtn, PopupManager.MessageCallback pOnResponse);

		public abstract void ShowMessageWithButtons(string pTitle, string pMsg, string pBtn1, string pBtn2, PopupManager.MessageCallback pOnResponse);

		public abstract void ShowPrompt(string pTitle, string pMsg, string pPlaceholder, PopupManager.SingleFieldPromptCallback pCallback);

		public abstract void ShowPromptWithTwoFields(string pTitle, string pMsg, string pPlaceholder1, string pPlaceholder2, PopupManager.DoubleFieldPromptCallback pCallback);

		public abstract void ShowPasswordPrompt(string pTitle, string pMsg, string pPlaceholder, PopupManager.DoubleFieldPromptCallback pCallback);

		/// <summary>
		/// Shows a busy indicator; does nothing unless a platform has one.
		/// </summary>
		public virtual void ShowLoader(string pText)
		{
		}

		public virtual void HideLoader()
		{
		}
	}

	/// <summary>
	/// Android popup manager, using Etcetera.
	/// </summary>
	public class AndroidPopupManager : PopupManager
	{
		private PopupManager.MessageCallback _messageCallback;
		private PopupManager.SingleFieldPromptCallback _singlePromptCallback;
		/// <summary>
		/// Each is set by its Show call and cleared after one invocation, so a repeated event
		/// cannot fire it twice.
		/// </summary>
		private PopupManager.DoubleFieldPromptCallback _doublePromptCallback;

		// Etcetera sends back button text instead of index numbers,
		// so we keep the labels to map the text back to an index.
		private string _buttonLabel1;
		private string _buttonLabel2;	// Too lazy to make a set up here, just hack in for hack release

		/**
		 * Creates the Etcetera manager object and hooks up its callbacks.
		 */
		public AndroidPopupManager()
		{
			// Every construction adds another host object and another set of static event
			// handlers, so create this manager once.
			GameObject go = new GameObject("EtceteraAndroidManager");
			go.AddComponent<EtceteraAndroidManager>();

			// Following their example, we just set up a global callback behind the scenes, that will
			// selectively decide whether to proxy it into an activated message or prompt callback.
			EtceteraAndroidManager.alertButtonClickedEvent += OnAlertButtonClicked;
			EtceteraAndroidManager.promptFinishedWithTextEvent += OnSinglePromptEntered;
			EtceteraAndroidManager.twoFieldPromptFinishedWithTextEvent += OnDoublePromptEntered;
			EtceteraAndroidManager.promptCancelledEvent += OnPromptCancelled;
		}

		#region Handlers
		private void OnAlertButtonClicked(string pButton)
		{
			if (null != _messageCallback)
			{
				int answer = -1;

				// E.g. after ShowMessageWithButtons with "Yes" and "No", a press on "No" passes 1;
				// text matching neither label passes -1, and if both labels are equal the second
				// check wins with 1.
				if (pButton == _buttonLabel1)
				{
					answer = 0;
				}

				if (pButton == _buttonLabel2)
				{
					answer = 1;
				}

				_messageCallback(answer);
				_messageCallback = null;
			}
		}

		private void OnSinglePromptEntered(string pText)
		{
			if (null != _singlePromptCallback)
			{
				// Reports success (true) with the entered text.
				_singlePromptCallback(true, pText);
				_singlePromptCallback = null;
			}
		}

		private void OnDoublePromptEntered(string pText1, string pText2)
		{
			if (null != _doublePromptCallback)
			{
				_doublePromptCallback(true, pText1, pText2);
				_doublePromptCallback = null;
			}
		}

		private void OnPromptCancelled()
		{
			if (null != _singlePromptCallback)
			{
				_singlePromptCallback(false, null);
			}

			if (null != _doublePromptCallback)
			{
				_doublePromptCallback(false, null, null);
			}

			_singlePromptCallback = null;
			_doublePromptCallback = null;
		}
		#endregion
		
		#region API
		public override void ShowMessageWithButton(string pTitle, string pMsg, string pBtn, PopupManager.MessageCallback pOnResponse)
		{
			_buttonLabel1 = pBtn;
			_buttonLabel2 = null;
			_messageCallback = pOnResponse;
			EtceteraAndroid.showAlert(pTitle, pMsg, pBtn);
		}
		
		public override void ShowMessageWithButtons(string pTitle, string pMsg, string pBtn1, string pBtn2, PopupManager.MessageCallback pOnResponse)
		{
			_buttonLabel1 = pBtn1;
			_buttonLabel2 = pBtn2;
			_messageCallback = pOnResponse;
			
			EtceteraAndroid.showAlert(pTitle, pMsg, pBtn1, pBtn2);
		}

		public override void ShowPrompt(string pTitle, string pMsg, string pPlaceholder, PopupManager.SingleFieldPromptCallback pCallback)
		{
			this._singlePromptCallback = pCallback;
			// OK and Cancel labels are looked up through LanguageManager each time, so they follow
			// the current primary language.
			EtceteraAndroid.showAlertPrompt(pTitle, pMsg, pPlaceholder, string.Empty, LanguageManager.Instance.GetText("ufGenericBtnOK"), LanguageManager.Instance.GetText("ufGenericBtnCancel"));
		}

		public override void ShowPromptWithTwoFields(string pTitle, string pMsg, string pPlaceholder1, string pPlaceholder2, PopupManager.DoubleFieldPromptCallback pCallback)
		{
			this._doublePromptCallback = pCallback;
			EtceteraAndroid.showAlertPromptWithTwoFields(
				pTitle, pMsg, pPlaceholder1, string.Empty, pPlaceholder2, string.Empty, LanguageManager.Instance.GetText("ufGenericBtnOK"), LanguageManager.Instance.GetText("ufGenericBtnCancel")
			);
		}

		public override void ShowPasswordPrompt(string pTitle, string pMsg, string pPlaceholder, PopupManager.DoubleFieldPromptCallback pCallback)
		{
			// Shares _doublePromptCallback with ShowPromptWithTwoFields, so the answer arrives
			// through OnDoublePromptEntered; the second field's placeholder is the localized
			// ufGenericHintPassword text.
			this._doublePromptCallback = pCallback;
			// Apparently Android (via etcetera) doesn't support secure prompts
			// so we can just reuse ShowPromptWithTwoFields with password hint
			EtceteraAndroid.showAlertPromptWithTwoFields(
				pTitle, pMsg, pPlaceholder, string.Empty, LanguageManager.Instance.GetText("ufGenericHintPassword"), string.Empty, LanguageManager.Instance.GetText("ufGenericBtnOK"), LanguageManager.Instance.GetText("ufGenericBtnCancel")
			);
		}
		#endregion
	}

	/// <summary>
	/// Dummy popup manager; does nothing; use this as a template
	/// to fill out more popup manager classes for their own platforms.
	/// </summary>
    public class DummyPopupManager : PopupManager
    {
		/// <summary>
		/// None of the dummy's methods invokes the callback it is given, so callers waiting on a
		/// response receive none.
		/// </summary>
		public DummyPopupManager()
		{
		}

		public override void ShowMessageWithButton(string pTitle, string pMsg, string pBtn, PopupManager.MessageCallback pOnResponse)
		{
		}
		
		public override void ShowMessageWithButtons(string pTitle, string pMsg, string pBtn1, string pBtn2, PopupManager.MessageCallback pOnResponse)
		{
		}

		public override void ShowPrompt(string pTitle, string pMsg, string pPlaceholder, PopupManager.SingleFieldPromptCallback pCallback)
		{
		}

		public override void ShowPromptWithTwoFields(string pTitle, string pMsg, string pPlaceholder1, string pPlaceholder2, PopupManager.DoubleFieldPromptCallback pCallback)
		{
		}

        public override void ShowPasswordPrompt(string pTitle, string pMsg, string pPlaceholder, PopupManager.DoubleFieldPromptCallback pCallback)
        {
        }
		
		public override void ShowLoader(string pText)
		{
		}
		
		public override void HideLoader()
		{
		}
    }
}
