/*
 * Provides one shared loading screen, created on first use. Show loads the "LoadingScreen" scene
 * additively and, after a short delay, finds its content behaviour and fades it in. BecameVisible
 * is raised when that fade reports it is done. Hide starts the fade-out and raises BecameInvisible
 * at once. Both calls do nothing when the screen is already in the requested state.
 */
using System;
using UnityEngine;

namespace EVDAFEN
{
	public class LoadingScreen
	{
        protected bool _isShowing;
        protected LoadingScreenBehavior _rootObject;

		private static LoadingScreen _instance;
		public static LoadingScreen Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new LoadingScreen();
				}
				return _instance;
			}
		}

        public event Action BecameVisible;
        public event Action BecameInvisible;

		public bool IsVisible
		{
			get
			{
                return _isShowing;
			}
		}

        public void Show()
        {
            if (_isShowing) {
                return;
            }

            _isShowing = true;

            Application.LoadLevelAdditive("LoadingScreen");

			// The content lookup waits 0.05 s instead of running right after the scene load call.
			uFuga.Instance.Delay(0.05f, PostShow);
        }

        protected void PostShow()
        {
            GameObject handle = GameObject.Find("LoadingScreenContent");
            if (handle != null) {
                _rootObject = handle.GetComponent<LoadingScreenBehavior>();
            }
            else {
                _rootObject = null;
            }
            // On failure _isShowing stays true and BecameVisible never fires, but Hide still
            // resets the state.
            if ( _rootObject == null ) {
                Debug.LogError( "Can't locate loading screen root" );
                return;
            }

            // Hide came before the delay ran out: the content that just loaded fades out again.
            if ( !_isShowing ) {
                HideGameObjects();
                return;
            }

            _rootObject.BecameVisible += OnFadeIn;
            _rootObject.FadeIn();
        }

        protected void OnFadeIn()
        {
            // Unsubscribing here keeps handlers from piling up across repeated shows.
            _rootObject.BecameVisible -= OnFadeIn;

            if ( BecameVisible != null ) {
                BecameVisible();
            }
        }


		public void Hide()
		{
            if ( !_isShowing ) {
                return;
            }

            HideGameObjects();
            _isShowing = false;

            // Raised right after FadeOut is called, without waiting for the fade to end.
            if ( BecameInvisible != null ) {
                BecameInvisible();
            }
		}

        private void HideGameObjects()
        {
            // Null when Hide runs before PostShow or when the lookup failed.
            if ( _rootObject != null ) {
                _rootObject.FadeOut();
            }
        }

    }

}
