/*
 * Scales a sliced sprite horizontally to show a fill fraction, treating the sprite's width at
 * Awake as full. AnimateTo starts a linear, timescale-independent tween from the current fill, and
 * Update feeds the tween's value back through PercentFilled until the tween stops.
 */
using UnityEngine;
using EVDAFEN;

public class ProgressBar : MonoBehaviour 
{
    public tk2dSlicedSprite BarSprite;

    private float _fullWidth;
    private ScalarTweener _animator = new ScalarTweener(ScalarTweener.TimescaleMode.TimescaleIndependent);
    
    private float _percentFilled;
    public float PercentFilled
    {
        get { return _percentFilled; }
        set
        {
            // Values outside 0..1 are clamped, so 1.3 draws the bar at full width.
            _percentFilled = Mathf.Clamp01(value);

            if (BarSprite != null)
            {
                BarSprite.scale = new Vector3(_fullWidth * _percentFilled, BarSprite.scale.y);
            }
        }
    }

    void Awake()
    {
        _percentFilled = 1;

        if (BarSprite != null)
        {
            _fullWidth = BarSprite.scale.x;
        }
    }

    public void AnimateTo(float pTargetValue, float pTime)
    {
        _animator.Start(PercentFilled, Mathf.Clamp01(pTargetValue), pTime, EaseType.Linear);
    }

    void Update()
    {
        if (_animator.IsRunning)
        {
            _animator.Update();
            PercentFilled = _animator.Value;
        }
    }
}
