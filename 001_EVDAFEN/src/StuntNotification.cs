/*
 * Shows completed stunts one at a time in a panel that tweens in, stays for two seconds, then
 * tweens out before the next stunt appears. Stunts queue while one is showing, and DoQueue and
 * TweenOut call each other through Invoke. A game start resets the queue and the panel, a game end
 * clears the queue, and any pause change hides the panel.
 */
using UnityEngine;
using System.Collections.Generic;
using EVDAFEN;

[RequireComponent(typeof(TransformBistate))]
public class StuntNotification : MonoBehaviour
{
    private const float ShowForSeconds = 2f;

    public GameContext GameContext;
    public tk2dTextMesh StuntText;
    public tk2dSprite Icon;
    public AudioClip NotificationSound;

    private TransformBistate _tween;
    private List<Stunt> _queue;
    private bool _isShowingNotification;
    private bool _gameIsRunning;

    private void Start()
    {
        _queue = new List<Stunt>();
        _tween = GetComponent<TransformBistate>();
        _tween.SnapOut();

        GameContext.StuntManager.StuntCompleted += OnStuntCompleted;
        GameContext.GameEnded += OnGameEnded;
        GameContext.GameStarted += OnGameRestarted;
        GameContext.PauseChanged += OnPaused;
    }

    private void OnPaused(bool pPaused)
    {
        // Any pause change, paused or unpaused, tweens the panel out.
        _tween.TweenOut();
    }

    private void OnGameRestarted()
    {
        _gameIsRunning = true;
        _isShowingNotification = false;
        _queue = new List<Stunt>();
        _tween.SnapOut();
    }

    private void OnGameEnded()
    {
        _gameIsRunning = false;
        _queue = new List<Stunt>();
        _tween.TweenOut();
    }

    private void OnStuntCompleted(Stunt pStunt)
    {
        _queue.Add(pStunt);

        // While a notification is showing, the new stunt waits in the queue; DoQueue picks it up
        // after the current one tweens out.
        if (_isShowingNotification)
        {
            return;
        }

        DoQueue();
    }

    private void DoQueue()
    {
        if (!_gameIsRunning)
        {
            return;
        }

        if (_queue.Count == 0)
        {
            _isShowingNotification = false;
            return;
        }

        _isShowingNotification = true;
        Stunt stunt = _queue[0];
        _queue.RemoveAt(0);

        // Until the tutorial has been shown, stunts are discarded one by one, recursing until the
        // queue is empty and the showing flag clears.
        if (!GameContext.StuntManager.HasShownTutorial)
        {
            DoQueue();
            return;
        }

        string stuntName = string.Empty;
        if (!string.IsNullOrEmpty(stunt.NameStringId))
        {
            stuntName = stunt.GetFormattedName();
        }

        // Falls back to the stunt's Id when no name string id is set or formatting gives an empty
        // name.
        if (string.IsNullOrEmpty(stuntName))
        {
            stuntName = stunt.Id;
        }
        StuntText.text = EVDAFEN.StringUtility.WordWrap(stuntName.ToUpper(), 20);
        StuntText.Commit();
        Icon.spriteId = Icon.collection.GetSpriteIdByName(stunt.GetRealIconId());

        Audio.Play(NotificationSound);

        // TweenIn returns its duration, so the panel stays for ShowForSeconds after it has fully
        // arrived.
        Invoke("TweenOut", _tween.TweenIn() + ShowForSeconds);
    }

    private void TweenOut()
    {
        // After the game ends, the chain stops here, and OnGameRestarted clears the showing flag
        // again.
        if (!_gameIsRunning)
        {
            return;
        }

        Invoke("DoQueue", _tween.TweenOut());
    }
}
