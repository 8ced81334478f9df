/*
 * Shows the score multiplier as text like "3X". It polls the game context every frame and redraws
 * only when the value changes.
 */
using UnityEngine;
using EVDAFEN;

public class ScoreMultiplierText : MonoBehaviour
{
    public GameContext GameContext;
	
	protected tk2dTextMesh _textMesh;
	protected int _lastKnownValue;

	public AudioClip[] MultiplierSounds;

    protected void Awake()
    {
        _textMesh = GetComponent<tk2dTextMesh>();
    }

    protected void Update()
    {
        if (GameContext != null && _textMesh != null && _lastKnownValue != GameContext.ScoreMultiplier)
        {
            _lastKnownValue = GameContext.ScoreMultiplier;
            _textMesh.text = string.Format("{0}X", _lastKnownValue);

            // Any multiplier other than 1 punches the text and plays a sound chosen by value: 2
            // uses the first clip and higher values use later ones, capped at the last.
            if (_lastKnownValue != 1)
            {
                EVDAFEN.TweenCompat.PunchScale(this.transform, Vector3.one, 0.5f);

				int soundIndex = Mathf.Clamp(_lastKnownValue - 2, 0, MultiplierSounds.Length - 1);
				Audio.Play("multiplier", MultiplierSounds[soundIndex]);
            }

            _textMesh.Commit();
        }
    }
}
