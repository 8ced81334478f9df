using UnityEngine;
using System.Collections.Generic;

public class RewardTokenQueue : MonoBehaviour 
{
    public Transform TokenPrefab;
    public Vector3 TokenScale;
    public float Spacing;

    private List<Transform> _liveTokens = new List<Transform>();
    private List<Transform> _hiddenTokens = new List<Transform>();

	private void Start () 
    {
	}

	private void Update () 
    {
	}

    public void ShowTokens(int pCount)
    {
        if (pCount < 0)
        {
            return;
        }

        float offsetX = -(pCount - 1) * Spacing * 0.5f;

        while (_liveTokens.Count < pCount)
        {
            Transform newToken = GenerateNewToken();
            if (_liveTokens.Count > 0)
            {
                // HACK to orientate them in the same direction
                newToken.localRotation = _liveTokens[_liveTokens.Count - 1].localRotation;
            }

            _liveTokens.Insert(0, newToken);
        }

        for (int i = 0; i < pCount; i++)
        {
            // Kill any existing tweening for the token
            Go.killAllTweensWithTarget(_liveTokens[i]);
    
            // If the token is hidden, we are probably migrating from hidden to only part filled, tween it into scale first
            if (_liveTokens[i].localScale == Vector3.zero)
            {
                _liveTokens[i].localPosition = new Vector3(offsetX + i * Spacing, 0, 0);
                Go.to(_liveTokens[i], 0.2f, new TweenConfig() { delay = 0.2f }.scale(TokenScale));
            }
            else // Otherwise tween to the new position in regards to number of tokens
            {
                Go.to(_liveTokens[i], 0.2f, new TweenConfig().localPosition(new Vector3(offsetX + i * Spacing, 0, 0)));
            }
        }

        if (_liveTokens.Count > pCount)
        {
            for (int i = pCount; i < _liveTokens.Count; i++)
            {
                Go.to(_liveTokens[i], 0.2f, new TweenConfig().scale(Vector3.zero));

                _hiddenTokens.Add(_liveTokens[i]);
            }

            _liveTokens.RemoveRange(pCount, _liveTokens.Count - pCount);
        }
    }

    private Transform GenerateNewToken()
    {
        if (_hiddenTokens.Count > 0)
        {
            // Reuse a hidden token, shrunk to nothing as a new one
            Transform hiddenToken = _hiddenTokens[0];
            _hiddenTokens.RemoveAt(0);
            Go.killAllTweensWithTarget(hiddenToken);
            hiddenToken.localScale = Vector3.zero;
            return hiddenToken;
        }

        Transform newToken = (Transform) Instantiate(TokenPrefab);
        newToken.parent = transform;
        newToken.localPosition = Vector3.zero;
        newToken.localScale = Vector3.zero;
        return newToken;
    }
}
