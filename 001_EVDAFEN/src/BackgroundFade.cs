/*
 * Fades the alpha of this object's tk2dSprite components, its renderer material and an optional
 * GradientFade between FadedInAlpha and FadedOutAlpha, and passes every visibility change on to
 * BackgroundFade components beneath it. IsVisible snaps straight to the target alpha, while
 * ShouldBeVisible starts a cubic ease-out from the current alpha over FadeTime. Update advances
 * that tween, and AlphaChanged is the one place where alpha is applied and recorded.
 */
using EVDAFEN;
using UnityEngine;
using System.Collections.Generic;

public class BackgroundFade : MonoBehaviour
{
	public float FadeTime = 0.5f;
	public float FadedInAlpha = 1f;
	public float FadedOutAlpha;

    public bool VisibleByDefault = true;
	
	private float _currentAlpha;
    private bool _visible = true;
	private tk2dSprite[] _sprites;
    private EVDAFEN.ScalarTweener _alphaTweener = new EVDAFEN.ScalarTweener(ScalarTweener.TimescaleMode.TimescaleIndependent);
    private GradientFade _gradientFade;

    private List<BackgroundFade> _children;

	protected void Awake()
	{
        // GetComponentsInChildren also returns this component itself, which is removed below.
        // Deeper descendants stay in the list, so a grandchild is set both directly and again
        // through its own parent.
        _children = new List<BackgroundFade>(GetComponentsInChildren<BackgroundFade>());

        for (int i = _children.Count - 1; i >= 0; --i)
        {
            if (_children[i] == this)
                _children.RemoveAt(i);
        }

		_sprites = GetComponents<tk2dSprite>();
        _gradientFade = GetComponent<GradientFade>();

        if (_sprites == null)
        {

            Debug.LogError("Can't find sprite component for BackgroundFade");

        }
	}

	protected void Start()
	{
        // Applied in Start rather than Awake so that each child's list has been built before the
        // value is pushed down to it.
        IsVisible = this.VisibleByDefault;
	}

	protected void Update()
	{
		if ( _alphaTweener.IsRunning == true )
		{
			_alphaTweener.Update();
			this.AlphaChanged( _alphaTweener.Value );
		}
	}

    public bool IsVisible
    {
        get
        {
            return _visible;
        }
        set
        {
            _visible = value;

            if (value)
                this.AlphaChanged(FadedInAlpha);
            else
                this.AlphaChanged(FadedOutAlpha);

            // Stopping the tween here keeps a fade that is already running from overwriting the
            // snapped alpha.
            _alphaTweener.Stop();

            if (_children != null)
            {
                foreach (var child in _children)
                {
                    child.IsVisible = _visible;
                }
            }
        }
    }

    public bool ShouldBeVisible
    {
        get
        {
            return _visible;
        }
        set
        {
            // Only a real change restarts the fade. Because it starts from _currentAlpha, a
            // reversed fade carries on from wherever the previous one had reached.
            if ( _visible != value )
            {
                _visible = value;

                _alphaTweener.Start(_currentAlpha, value ? FadedInAlpha : FadedOutAlpha, FadeTime, EaseType.CubicOut);

                if (_children != null)
                {
                    foreach (var child in _children)
                    {
                        child.ShouldBeVisible = _visible;
                    }
                }
            }
        }
    }

	protected void AlphaChanged( float pValue )
	{
		_currentAlpha = pValue;

        if (_sprites != null)
        {
            foreach (var sprite in _sprites)
            {
                sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, pValue);
            }
        }

        if ( renderer != null && renderer.sharedMaterial != null && renderer.sharedMaterial.HasProperty("_Color") )
        {
            renderer.material.color = new Color( renderer.material.color.r, renderer.material.color.g, renderer.material.color.b, pValue );
            // Hidden once alpha is 0.05 or lower, so a FadedOutAlpha of 0 ends with the renderer
            // disabled.
            renderer.enabled = pValue > 0.05f;
        }
        
        if (_gradientFade != null)
        {
            _gradientFade.Alpha = pValue;
        }
	}
}
