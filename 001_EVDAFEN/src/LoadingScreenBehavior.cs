/*
 * Drives the loading screen overlay: it picks a tip, stretches the intro background to cover the
 * camera, and fades in with an intro look on first use and a game look afterwards. FadeIn and
 * FadeOut schedule delayed callbacks that raise BecameVisible and BecameHidden, and after
 * BecameHidden the object destroys itself. Static flags limit the first-launch layout and the tip
 * text to one showing per process, across scene loads.
 */
using UnityEngine;
using EVDAFEN;
using System;


public class LoadingScreenBehavior : MonoBehaviour
{
	public Camera Camera;
	public BackgroundFade BackgroundIntro;
	public BackgroundFade BackgroundGame;
	public TransformBistate TimeGlassHarold;
	public TransformBistate Logo;
	public TransformBistate Text;
	public TransformBistate LoadingText;
	public TransformBistate LoadingDots;
	public tk2dTextMesh TipText;

	public float FadeInTime;
	public float DelayedLoadingText = 1.5f;

	public event Action BecameVisible;
	public event Action BecameHidden;

	private static bool IsFirstTime = true;
	private static bool IsFirstTimeWithText = true;

	float _introBackgroundScale = 0;
	
	void Start()
	{
		if (IsFirstTimeWithText)
		{
			IsFirstTimeWithText = false;
			// Random.Range with int arguments excludes the upper bound, so one of tips 1 to 14 is
			// picked.
			TipText.text = LanguageManager.Instance.GetText("ls_tip_" + UnityEngine.Random.Range(1, 15)).ToUpper();
			TipText.WordWrap(10);
			TipText.Commit();
		}
		else
		{
			TipText.text = String.Empty;
			TipText.Commit();
		}

		var r = BackgroundIntro.renderer;
		if (r != null)
		{
			r.sharedMaterial = IcyTowerBranding.Instance.LoadingScreenMaterial;
			UpdateScale();
		}
		else
		{
			Debug.LogWarning("Can't find loading screen renderer");
		}
		
		// When opened as its own scene, the screen immediately starts loading the game scene.
		if (Application.loadedLevelName == "LoadingScreen")
		{
			Application.LoadLevel("Game");
		}
	}
	
	public void FadeIn()
	{
		// Background fades are 0.05 s shorter than the delay before OnFadeInComplete, so they have
		// finished by the time it runs.
		BackgroundGame.FadeTime = FadeInTime - 0.05f;
		BackgroundIntro.FadeTime = FadeInTime - 0.05f;
		uFuga.Instance.Delay(FadeInTime, OnFadeInComplete);
		
		if (IsFirstTime)
		{
			var cornerOffsetY = TransformBistateOffsetManager.GetCornerOffsetForCamera(Camera).y;
			// In-state positions are shifted by the camera's corner offset, with the loading text
			// and dots moved down and Text moved up. The shift adds to the stored positions, so it
			// runs only on the first call.
			LoadingText.GetInState().Position += new Vector3(0, -cornerOffsetY, 0);
			LoadingDots.GetInState().Position += new Vector3(0, -cornerOffsetY, 0);
			Text.GetInState().Position += new Vector3(0, cornerOffsetY, 0);
			
			BackgroundIntro.IsVisible = true;
			BackgroundGame.IsVisible = false;
			Text.SnapIn();
			LoadingText.SnapIn();
			LoadingDots.SnapIn();
			TimeGlassHarold.SnapOut();

			SleepModeController.Instance.IsSleepingAllowed = false;
		}
		else
		{
			BackgroundIntro.IsVisible = false;
			BackgroundGame.ShouldBeVisible = true;
			Text.SnapOut();
			LoadingText.SnapIn();
			LoadingDots.SnapIn();
			TimeGlassHarold.SnapIn();
		}
		
		IsFirstTime = false;
	}
	
	private void ShowTextAndHarold()
	{
		Text.TweenIn();
		LoadingText.TweenIn();
		LoadingDots.TweenIn();
		TimeGlassHarold.TweenIn();
	}

	protected void OnFadeInComplete()
	{
		// we must hack and delay for just a frame or two since the Camera.current is not yet correct when we are called in here
		
		uFuga.Instance.Delay(0.04f, () => { if (BecameVisible != null) BecameVisible(); });
	}
	
	public void FadeOut()
	{
		this.CancelInvokeRealtime("ShowTextAndHarold");
		
		BackgroundGame.ShouldBeVisible = false;
		BackgroundIntro.ShouldBeVisible = false;
		// Waits the fade length plus the same 0.04 s used on fade-in before signaling and
		// destroying the object.
		uFuga.Instance.Delay(FadeInTime + 0.04f, OnFadeOutComplete);
		Text.TweenOut();
		TimeGlassHarold.TweenOut();
	}
	
	protected void OnFadeOutComplete()
	{
		if (BecameHidden != null)
			BecameHidden();
		
		Destroy(gameObject);
	}

	void UpdateScale()
	{
		var r = BackgroundIntro.renderer;
		
		if (_introBackgroundScale <= 0)
		{
			// check maximum extend of the right side of the plane
			// if it's not enough, we scale it
			
			var rvp = Camera.WorldToViewportPoint(new Vector3(r.bounds.center.x + r.bounds.extents.x, 0, 0));
			// rvp.x is the background's right edge in viewport units. For example, rvp.x of 1.0
			// gives a rightExtent of 0.375, which is under 0.5, so the scale becomes 0.5 / 0.375 ≈
			// 1.33.
			var rightExtent = (rvp.x - 0.5f) * 0.75f;
			
			if (rightExtent < 0.5f)
			{
				_introBackgroundScale = 0.5f / rightExtent;
				Debug.LogWarning("Loading screen does not cover the viewport, needs to be scaled by " + _introBackgroundScale);
			}
			else
			{
				_introBackgroundScale = 1;
				Debug.LogWarning("Loading screen covers the viewport, no need to scale rvp="+rvp);
			}
		}
		
		// The cached factor is reapplied every frame, multiplied by twice the orthographic size,
		// so the background follows changes in camera size.
		BackgroundIntro.transform.localScale = Vector3.one * (Camera.orthographicSize * 2 * _introBackgroundScale);
	}
	
	void Update()
	{
		UpdateScale();
	}
}
