/*
 * Runs one platform of the tower. Setup places it and resets its state. Each Update merges an
 * eased height offset, gravity-driven falling and a fading or growing random shake into a single
 * MoveTo call. _realPosition holds the floor's centre without the shake, so Left, Right and Height
 * derive from it and the shake never builds up drift. StartFalling runs a timed coroutine that
 * shakes the floor, drops it and ends in Break, which bursts particles and removes the floor from
 * play. Attached behaviours read the segment list, move the floor, toggle IsSolid and subscribe to
 * PlayerLandedOn; SetupFloorLabel lends a label sign and RecycleSign hands it back.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using EVDAFEN;
using Random = UnityEngine.Random;

public sealed class Floor : MonoBehaviour
{
	/// <summary>
	/// Added to the downward fall speed each second, scaled by FallSpeedFactor; at factor 1 the
	/// starting speed of -0.3 reaches about -3.4 after one second.
	/// </summary>
	private const float FallAcceleration = 3.1f;
	private const float FallTime = 4f;

	public EVDAFEN.IFloorGenerator Generator;

	public AudioClip[] JumpSounds;
	public string SkinId;

	private GameContext _gameContext;

	private Transform _myTransform;

	private FloorSkin _skin;

	private float _width;



	private bool _isFalling;

	private bool _isDisintegrated;

	public float FallSpeedFactor = 1f;

	/// <summary>
	/// Centre x and y of the floor, without any shake offset; Setup sets it to the given left-edge
	/// position plus half the width.
	/// </summary>
	private Vector2 _realPosition;

	/// <summary>
	/// Captured once in Setup; OriginalHeight, OriginalLevel and height tweens are measured from
	/// its y, so falling or tweening does not change it.
	/// </summary>
	private Vector2 _originalPosition;

	private Vector2 _fallVelocity = Vector2.zero;

	/// <summary>
	/// One entry per segment, in left-to-right order, with its width in segment units; Segment may
	/// be null, and SetMirrored still steps over that width.
	/// </summary>
	private List<SegmentMetadatum> _segments = new List<SegmentMetadatum>();

	private bool _isSolid = true;

	/// <summary>
	/// Full length of the current shake; _shakeTimer counts down from it and Update divides the two
	/// to scale the shake.
	/// </summary>
	private float _shakeDuration;

	private float _shakeTimer;

	/// <summary>
	/// Signed: a positive value fades the shake out over its duration, a negative one (from
	/// InvertedShake) fades it in.
	/// </summary>
	private float _shakeMagnitude;

	/// <summary>
	/// Created lazily by TweenHeightOffset and advanced by hand in Update rather than by itself.
	/// </summary>
	private ScalarTweener _heightOffsetTweener;



	private Transform _segmentModelParent;

	private tk2dTextMesh _floorLabel;

	private Transform _floorLabelSign;

	public event Action<Player> PlayerLandedOn;

	/// <summary>
	/// Set by Setup and cleared by RemoveFromPlay; Update returns at once while it is false.
	/// </summary>
	private bool _isInPlay;



    public GameContext GameContext {
        get { return _gameContext; }
    }

    public bool IsFalling {
        get { return _isFalling; }
    }

    public bool IsInPlay {
        get { return _isInPlay; }
    }

    public bool IsSolid {
        get { return _isSolid; }
        set { _isSolid = value; }
    }

    public FloorSkin Skin {
        get { return _skin; }
    }

    /// <summary>
    /// Created on first access as a child named Model and reused on every later access.
    /// </summary>
    public Transform ModelParent {
	    get {
	        if (_segmentModelParent == null) {
	            var ob = new GameObject("Model");
	            this._segmentModelParent = ob.transform;
	            this._segmentModelParent.parent = transform;
	        }
            return this._segmentModelParent;
	    }
    }

	/// <summary>
	/// Caches the transform that MoveBy and MoveTo write every frame.
	/// </summary>
	private void Awake()
	{
		_myTransform = transform;
	}

    /// <summary>
    /// Must run before the floor is used. It clears falling, disintegration and shake state and
    /// sets _isInPlay again, so a floor removed from play can be set up anew. pPosition is the left
    /// edge: (-3, 10) with width 6 gives centre x 0, Left -3 and Right 3.
    /// </summary>
    public void Setup(GameContext pContext, Vector2 pPosition, float pWidth, FloorSkin pSkin)
    {
        this._gameContext = pContext;
        this._skin = pSkin;

        _width = pWidth;
        _isFalling = _isDisintegrated = false;

		// Reset shaking
		_shakeDuration = _shakeTimer = 0;

		// Reset falling velocity
        this._fallVelocity = Vector2.zero;

		// Pre-calculate some values
		this._realPosition = pPosition + new Vector2(this._width / 2, 0);
		this._originalPosition = this._realPosition; // Set the rest of original values

		_isSolid = true;

		transform.localPosition = new Vector3(this._realPosition.x, this._realPosition.y, 0);

		// A tween left running from earlier use would otherwise keep overriding the new height in
		// Update.
		if (_heightOffsetTweener != null) {
		    _heightOffsetTweener.Stop();
		}

        // hide segments that are too low
        GameObjectUtility.SetVisibleRecursively(transform, pPosition.y > 0);

        // reset the sign
		if(_floorLabelSign != null) {
            // Puts the sign back at the floor origin and the label at its fixed offset in front of
            // it.
            _floorLabelSign.localPosition = new Vector3(0f, 0f, 0f);
            if (_floorLabel != null) {
                _floorLabel.transform.localPosition = new Vector3(0f, -1.27f, -1.6f);
            }
        }

        // Eight of each particle effect are preloaded ahead of the bursts in FallingCoroutine and
        // Break.
        if (_skin.DisintegrateParticles != null) {
            ParticleBurstManager.Instance.Preload(_skin.DisintegrateParticles, 8);
        }
        if (_skin.ShakeParticles != null) {
            ParticleBurstManager.Instance.Preload(_skin.ShakeParticles, 8);
        }

		_isInPlay = true;

	}

	/// <summary>
	/// Parents the given sign to this floor. The text mesh is created only on the first call and
	/// reused afterwards. Setting LabelText to empty hides the sign renderer until real text
	/// arrives; a null sign only clears the field.
	/// </summary>
	public void SetupFloorLabel(Transform pSign, tk2dFontData pLabelFont) {
	    if (_floorLabelSign != null) {
	        Debug.LogWarning("Floor got a new sign without having released its old sign");
	    }
	    this._floorLabelSign = pSign;
	    if (_floorLabelSign != null) {
            _floorLabelSign.parent = transform;
            if (_floorLabel == null) {
                var m = new GameObject("Label");
                _floorLabel = m.AddComponent<tk2dTextMesh>();
                _floorLabel.font = pLabelFont;
                _floorLabel.Spacing = 0.01f;
                _floorLabel.anchor = TextAnchor.MiddleCenter;
                _floorLabel.text = string.Empty;
                _floorLabel.scale = Vector3.one * 1.4f;
                _floorLabel.Commit();
                _floorLabel.renderer.material = pLabelFont.material;
                _floorLabel.renderer.material.renderQueue = 2500;
                _floorLabel.transform.parent = transform;
            }

            LabelText = string.Empty;
        }

	}

    /// <summary>
    /// Stopping by name works because StartFalling starts the coroutine by the same name.
    /// </summary>
    public void Cleanup() {
        StopCoroutine("FallingCoroutine");
    }

    public IList<SegmentMetadatum> SegmentMetadata {
        get { return _segments; }
    }

    public void ClearSegmentMetadata() {
        _segments.Clear();
    }

    public void AddSegment(GameObject pSegment, int pWidth) {
        _segments.Add(new SegmentMetadatum() { Segment = pSegment, Width = pWidth });
    }

    public struct SegmentMetadatum {
        public GameObject Segment;
        public int Width;
    }

	/// <summary>
	/// Detaches the sign, parks it at x 1000 outside the floor's hierarchy and returns it for
	/// reuse, or returns null if none was attached. Because the sign field is already null, the
	/// LabelText call then deactivates the label.
	/// </summary>
	public Transform RecycleSign() {
	    var t = _floorLabelSign;
	    if (t != null) {
	        _floorLabelSign = null;
	        t.localPosition = new Vector3(1000f, 0f, 0f);
	        t.parent = null;
	    }
	    LabelText = string.Empty;
	    return t;
	}

	/// <summary>
	/// The shake starts at full magnitude and shrinks linearly to zero as the timer runs out.
	/// </summary>
	public void Shake(float pTime, float pMagnitude)
	{
	    _shakeTimer = _shakeDuration = pTime;
	    _shakeMagnitude = Mathf.Abs(pMagnitude);
	}

    /// <summary>
    /// The shake grows from zero to full magnitude; InvertedShake(3.9, 0.3) has a strength of 0.15
    /// halfway through.
    /// </summary>
    public void InvertedShake(float pTime, float pMagnitude) {
        _shakeTimer = _shakeDuration = pTime;
        _shakeMagnitude = -Mathf.Abs(pMagnitude);
    }

	/// <summary>
	/// Skipped while falling, after Break, or while _shakeDuration is positive. Only Setup, Break
	/// or a zero-time Shake zero it, so any earlier shake blocks falling until one of those runs.
	/// </summary>
	public void StartFalling() {
		if (!_isFalling && _shakeDuration <= 0 && !_isDisintegrated) {
            StartCoroutine("FallingCoroutine");
        }
	}

    /// <summary>
    /// Timeline: a 1 s warning shake, then falling starts at speed -0.3 with a 0.1 s jolt, then a
    /// 3.9 s growing shake, then Break, 5 s after the start. RemoveFromPlay and Cleanup can stop it
    /// part way.
    /// </summary>
    private IEnumerator FallingCoroutine() {
        this.Shake(1f, 0.3f);


        // Particles appear only when the player's y is less than 22 above the floor. A width of 8
        // gives bursts at Left+0.5, +2.5, +4.5 and +6.5.
        if (_gameContext.Player.Movement.Position.y - Height < 22f) {
            var spawnPos = new Vector3(Left + 0.5f, Height);
            if (_skin.ShakeParticles != null) {
                while (spawnPos.x < Right) {
                    ParticleBurstManager.Instance.Burst(_skin.ShakeParticles, spawnPos);
                    spawnPos.x += _width / 4f;
                }
            }
        }


        yield return new WaitForSeconds(1f);
        this._isFalling = true;
        this._fallVelocity.y = -0.3f;

        this.Shake(0.1f, 0.08f);

        yield return new WaitForSeconds(0.1f);
        this.InvertedShake(3.9f, 0.3f);

        yield return new WaitForSeconds(3.9f);
        this.Break();
    }

    /// <summary>
    /// Stops any pending fall and tween and deactivates the GameObject; Setup is what sets
    /// _isInPlay back to true.
    /// </summary>
    public void RemoveFromPlay()
    {
        StopCoroutine("FallingCoroutine");
        _isInPlay = false;
        gameObject.SetActive(false);
        if (_heightOffsetTweener != null) {
            _heightOffsetTweener.Stop();
        }
    }

    /// <summary>
    /// Lays the segments out from the left edge, adding each width times SegmentBaseWidth. With
    /// Width 6, base width 1 and segments 2 and 4 wide, they sit at -3 and -1, or at 3 and 1 when
    /// mirrored, with x-scale -1.
    /// </summary>
    public void SetMirrored(bool pMirrored) {
        float x = 0;
        float leftEdge = -Width / 2f;
        for (int i = 0; i < _segments.Count; i++) {
            var segAndDetails = _segments[i];
            var seg = segAndDetails.Segment;
            if (seg == null) { // segment may be pruned by level of detail. Just skip over its width
                x += segAndDetails.Width * _gameContext.TowerLayout.SegmentBaseWidth;
                continue;
            }
            seg.transform.localScale = new Vector3(pMirrored ? -1 : 1, 1, 1);
            if (pMirrored) {
                seg.transform.localPosition = new Vector3(leftEdge + Width - x, 0, 0);
            }
            else {
                seg.transform.localPosition = new Vector3(leftEdge + x, 0, 0);
            }
            x += segAndDetails.Width * _gameContext.TowerLayout.SegmentBaseWidth;
        }
    }

	/// <summary>
	/// Subscribers such as special floor behaviours run before the jump sound plays at the player's
	/// position.
	/// </summary>
	public void OnPlayerLandedOn(Player pPlayer)
    {
        if (PlayerLandedOn != null) {
            PlayerLandedOn(pPlayer); // first event invoked
        }
        if (JumpSounds != null && JumpSounds.Length > 0) {
            Audio.PlayRandom("floorJump" + Random.value, JumpSounds, pPlayer.transform.position);
        }
    }

    /// <summary>
    /// Stops falling and shaking and marks the floor disintegrated, which also stops the special
    /// behaviours' Update. If the player can see the left edge, one burst is spawned per unit of
    /// width; width 6 gives bursts at Left+0.5 through Left+5.5.
    /// </summary>
    public void Break() {
        _isFalling = false;
        _isDisintegrated = true;
        _shakeTimer = _shakeDuration = 0f;
        if(_skin != null && _skin.DisintegrateParticles != null && _gameContext.CanPlayerSee(Left, Height)) {
            for (float x = 0; x < _width; x++) {
                ParticleBurstManager.Instance.Burst(_skin.DisintegrateParticles, new Vector3(Left, Height) + new Vector3(x + 0.5f, 0f, 0f));
            }
        }
        this.RemoveFromPlay();
    }

    /// <summary>
    /// Order matters. The tween first sets y, falling then adds its step to that y, and the shake
    /// offset is applied last, only to the transform.
    /// </summary>
    private void Update()
    {
        if (!_isInPlay) {
            return;
        }

        if (_gameContext != null && _gameContext.IsPaused) {
            return;
        }

		bool needsMove = false;

        // x stays at the current left edge, so Update never moves the floor sideways; behaviours
        // do that through MoveTo or MoveBy.
        Vector2 targetPos = new Vector2(Left, _realPosition.y);
        Vector2 shakeOffset = Vector2.zero;

        // Tween any height offsets for the floor
        if (_heightOffsetTweener != null && _heightOffsetTweener.IsRunning) {
            _heightOffsetTweener.Update();
            // While a tween runs, it replaces y with the original height plus the tweened offset.
            targetPos.y = OriginalHeight + _heightOffsetTweener.Value;
            needsMove = true;
        }

		// Floor should fall so perform the falling and apply new position
		if (_isFalling) {
			_fallVelocity.y -= FallAcceleration * FallSpeedFactor * Time.deltaTime;
			targetPos.y += _fallVelocity.y * Time.deltaTime;

			// New position from falling needs Move()
			needsMove = true;
		}

		// Do shake properly with less jerky movement than fixed for Update
		if (_shakeTimer > 0) {
			_shakeTimer -= Time.deltaTime;
			// Strength for a positive magnitude 0.3 with 0.25 of a 1 s shake left: 0.3 × 0.25 =
			// 0.075.
			float shakeOpacity = Mathf.Abs(_shakeMagnitude) *
	                             (_shakeMagnitude < 0 ? (1f - _shakeTimer/_shakeDuration) : (_shakeTimer/_shakeDuration));

			// Each axis gets a random offset within plus or minus half the strength. Because it is
			// not stored in _realPosition, the next frame starts from the unshaken spot.
			shakeOffset = new Vector2(Random.value - 0.5f, Random.value - 0.5f)*shakeOpacity;
			
			// New position from shaking needs Move()
			needsMove = true;
		}

		// Update the position
		if (needsMove) {
			MoveTo(targetPos, shakeOffset);
		}
	}

    /// <summary>
    /// Moves the stored centre and the transform by the same delta, so any shake offset already on
    /// the transform is kept.
    /// </summary>
    public void MoveBy(Vector2 pMoveDelta) {
        _realPosition += pMoveDelta;
        _myTransform.localPosition += (Vector3) pMoveDelta;
    }

	public void MoveTo(Vector2 pNewPosition)
	{
		MoveTo(pNewPosition, Vector2.zero);
	}

	/// <summary>
	/// pNewPosition is a left edge; half the width is added so that _realPosition stays a centre.
	/// </summary>
	private void MoveTo(Vector2 pNewPosition, Vector2 pShakeOffset)
	{
		_realPosition = pNewPosition;	
		_realPosition.x += _width/2;
		_myTransform.localPosition = _realPosition + pShakeOffset;
	}

	public float Height
	{
		get { return _realPosition.y; }
	}

	public float OriginalHeight
	{
		get { return _originalPosition.y; }
	}

	public int OriginalLevel
	{
        // Uses the height from Setup, so the level stays fixed while the floor falls or tweens.
        get { return _gameContext.TowerLayout.GetFloorLevelAtHeight(OriginalHeight); }
	}

	public float Left
	{
		get { return _realPosition.x - _width / 2f; }
	}

	public float Right
	{
		get { return Left + _width; }
	}

	public float Width
	{
		get { return _width; }
	}

	public bool IsDisintegrated
	{
		get { return _isDisintegrated; }
	}

	/// <summary>
	/// The setter shows the sign only for non-empty text. The label is shown and updated only while
	/// a sign is attached; otherwise it is deactivated and the text is left unchanged.
	/// </summary>
	public string LabelText {
	    get {
	        return _floorLabel != null ? _floorLabel.text : string.Empty;
	    }
        set {
            if (_floorLabelSign != null) {
	            _floorLabelSign.renderer.enabled = !string.IsNullOrEmpty(value);
	        }
			
			if (_floorLabel != null) {
                if (_floorLabelSign != null) {
                    _floorLabel.gameObject.SetActive(true);
                    _floorLabel.text = value;
                    _floorLabel.Commit();
                }
                else {
                    _floorLabel.gameObject.SetActive(false);
                }
                	
			}
	    }
	}

	/// <summary>
	/// Starts from the current offset, so a new tween continues smoothly from a running one. With
	/// Height 12, OriginalHeight 10 and target 0, it eases from 2 to 0 with QuadInOut after pDelay
	/// over pTime.
	/// </summary>
	public void TweenHeightOffset(float pTargetOffset, float pDelay, float pTime) {
	    var prevOffset = Height - OriginalHeight;
		if (_heightOffsetTweener == null) {
		    _heightOffsetTweener = new ScalarTweener(ScalarTweener.TimescaleMode.Normal);
		}
		_heightOffsetTweener.Start(prevOffset, pTargetOffset, pDelay, pTime, EaseType.QuadInOut);
	}

}
