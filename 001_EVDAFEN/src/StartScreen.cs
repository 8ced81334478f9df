/*
 * Shows the loading screen at launch and, once it is visible, loads the "Game" scene additively in
 * the background. When the load finishes it hides the loading screen and destroys this object.
 */
using System.Collections;
using EVDAFEN;
using UnityEngine;

public class StartScreen : MonoBehaviour 
{
    private bool _hasStarted;

    protected void Start()
    {
        // Subscribes before Show so the visibility event is caught even if Show raises it
        // immediately.
        LoadingScreen.Instance.BecameVisible += OnLoadingScreenVisible;
        LoadingScreen.Instance.Show();
    }

    protected void OnLoadingScreenVisible()
    {
        LoadingScreen.Instance.BecameVisible -= OnLoadingScreenVisible;
        // The handler unsubscribes itself, and the flag keeps the load coroutine from starting
        // twice.
        if (!_hasStarted)
        {
            _hasStarted = true;
            StartCoroutine("LoadGame");
        }
    }

    protected IEnumerator LoadGame()
    {
        Debug.Log("Starting game load @" + Time.realtimeSinceStartup.ToString("#.00"));

        AsyncOperation async = Application.LoadLevelAdditiveAsync("Game");
        
        yield return async;

        // The game is loaded: the loading screen fades out and the menu appears (StartMenuState waits for it).
        LoadingScreen.Instance.Hide();
        Destroy(gameObject);
    }
}
