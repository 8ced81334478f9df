/*
 * Drives a player's horizontal running, gravity, jumps and floor landings each frame, and tracks a
 * combo of skipped floors. Move stores a desired direction that UpdateMoving eases x velocity
 * toward; Update then adds gravity, caps fall speed, moves Position by velocity plus a decaying
 * forced velocity, pushes the feet back inside the tower walls and checks for a landing on a floor
 * from the provider's list. Landing compares floor levels to grow or end the combo and raises
 * events for listeners. The Position setter keeps two foot points in step, and the wall and
 * overlap checks read them, so position must change through it.
 */
using System;
using System.Linq;
using UnityEngine;
using EVDAFEN;

public class PlayerMovement : MonoBehaviour
{
    /// <summary>
    /// Distance between the two foot points; each sits half of it from Position, so with 4 the feet
    /// are at x-2 and x+2.
    /// </summary>
    public float FootWidth;
    /// <summary>
    /// Added to y velocity per second while airborne, so it must be negative for the player to fall
    /// and to land, since landing needs a downward y velocity.
    /// </summary>
    public float Gravity;
    public float RunSpeed;
    public float RunAcceleration;
    public float JumpSpeed;
    /// <summary>
    /// Scales horizontal speed into jump speed: a normal jump takes the larger of JumpSpeed and |x
    /// velocity| times this, and a max jump uses MaximumHorizontalSpeed times this.
    /// </summary>
    public float JumpHorizontalContribution;
    /// <summary>
    /// Positive magnitude; while off a floor, y velocity is clamped to no lower than its negative
    /// each frame.
    /// </summary>
    public float MaximumFallSpeed;
    /// <summary>
    /// Clamp for x velocity in UpdateMoving; a jump at 95 percent of it or more becomes a cartwheel
    /// jump.
    /// </summary>
    public float MaximumHorizontalSpeed;
    /// <summary>
    /// Chance from 0 to 1 that FallToDeath plays RareScreamSoundEffect instead of a random falling
    /// voice.
    /// </summary>
    public float RareScreamProbability;
    public ParticleSystem LandingParticlePrefab;
    public ParticleSystem SmallLandingParticlePrefab;
    public AudioClip RareScreamSoundEffect;
    public AudioClip HitGroundSoundEffect;

    public Player Player;
    public GameContext GameContext;
    public tk2dSprite Shadow;

    /// <summary>
    /// Selects the touch easing in UpdateMoving, which uses a separate rate when not already moving
    /// in the desired direction.
    /// </summary>
    [HideInInspector]
    public bool UseTouchControl;

    public event Action<Floor> LandedOnFloor;
    public event Action<Floor> PlacedOnFloor;
    /// <summary>
    /// Combo events pass the combo jump count first and the combo floor counter second.
    /// </summary>
    public event Action<int, int> ComboProgressed;
    public event Action<int, int> ComboFinished;
    public event Action<int, int> ComboFailed;
    public event Action Jumped;
    public event Action Died;

    /// <summary>
    /// While set, Update skips all physics, wall and landing work but still animates unless
    /// IsAnimationFrozen is set; FallToDeath sets it.
    /// </summary>
    [HideInInspector]
    public bool IsMovementFrozen;

    private bool _isJumpFrozen;
    /// <summary>
    /// Setting it true also ends any cartwheel so the sprite stops spinning; Jump returns at once
    /// while it holds.
    /// </summary>
    public bool IsJumpFrozen
    {
        get { return _isJumpFrozen; }
        set
        {
            _isJumpFrozen = value;
            if (_isJumpFrozen)
            {
                this._isCartwheelJumping = false;
            }
        }
    }

    /// <summary>
    /// Written only by the Position setter, so they fall out of step if the transform is moved any
    /// other way.
    /// </summary>
    private Vector2 _leftFootPosition;
    private Vector2 _rightFootPosition;

    protected Transform _myTransform;
    protected PlayerBodySprite _sprite;

    /// <summary>
    /// Caches the transform and the child body sprite; Position and every sprite access depend on
    /// these, so nothing may use them before Awake runs.
    /// </summary>
    protected void Awake()
    {
        this._myTransform = this.transform;
        this._sprite = this.GetComponentInChildren<PlayerBodySprite>();
    }

    /// <summary>
    /// When this is null, UpdateLanding skips both landing and the shadow update.
    /// </summary>
    public IFloorProvider FloorProvider
    {
        get { return this.GameContext.LevelGenerator; }
    }

    /// <summary>
    /// Touch easing rate used when already moving in the desired direction;
    /// RunTurnAccelerationTouch applies otherwise, including when at rest or when the desired
    /// direction is zero.
    /// </summary>
    public float RunAccelerationTouch = 3.1f;

    public float RunTurnAccelerationTouch = 3.3f;

    /// <summary>
    /// Base shadow scale, multiplied by the edge and height factors computed in UpdateLanding.
    /// </summary>
    public float ShadowScale = .75f;

    /// <summary>
    /// When false, UpdateFalling adds no gravity, so an airborne player keeps its y velocity.
    /// </summary>
    public bool HasGravity = true;

    protected Vector2 _velocity = Vector2.zero;
    /// <summary>
    /// An extra push added to movement each frame and shrunk toward zero by _forcedVelocityDecay
    /// per second; both are set by ApplyForcedVelocity.
    /// </summary>
    protected Vector2 _forcedVelocity = Vector2.zero;
    protected Vector2 _forcedVelocityDecay = Vector2.zero;
    /// <summary>
    /// Non-null exactly while standing; IsOnFloor reads it, Jump clears it, and UpdateFalling drops
    /// it when the player leaves the floor.
    /// </summary>
    protected Floor _standingOnFloor;
    protected float _desiredHorizontalMovement;

    /// <summary>
    /// _lastFloorLevel is the tower level of the last landed or placed floor; _comboFloorCounter
    /// sums the levels gained by skipping jumps, and _comboJumps counts jumps credited to the
    /// current combo.
    /// </summary>
    protected int _lastFloorLevel;
    protected int _comboFloorCounter;
    protected int _comboJumps;

    protected bool _isAnimationFrozen;
    /// <summary>
    /// Freezing also resets the sprite's rotation and offset, so a cartwheel pose does not stay on
    /// screen.
    /// </summary>
    public bool IsAnimationFrozen
    {
        get { return this._isAnimationFrozen; }
        set
        {
            this._isAnimationFrozen = value;
            if (this._isAnimationFrozen)
            {
                this._sprite.transform.localEulerAngles = Vector3.zero;
                this._sprite.transform.localPosition = Vector3.zero;
            }
        }
    }

    /// <summary>
    /// Starts the death sequence: plays a scream, freezes movement, reports a running combo as
    /// failed, schedules DeathShakeCamera and raises Died. It returns the delay so callers can wait
    /// for the impact.
    /// </summary>
    public float FallToDeath()
    {
        if (UnityEngine.Random.value < RareScreamProbability)
        {
            Audio.Play("falling", RareScreamSoundEffect, this._myTransform, false);
        }
        else
        {
            Audio.PlayRandom("falling", this._sprite.Voice.FallingVoices, this._myTransform);
        }
        IsMovementFrozen = true;
        if (this._comboFloorCounter > 0 && ComboFailed != null)
        {
            ComboFailed(this._comboJumps, this._comboFloorCounter);
        }
        // The delay grows with height: at y 480 it is 1.4 + 480 / 2400 = 1.6 seconds, capped at
        // 1.8 from y 960 upward.
        float timeToWait = 1.4f + Mathf.Min(0.4f, this.Position.y / 2400f);
        // Invoke finds the method by its name string, so renaming DeathShakeCamera silently stops
        // the shake.
        this.Invoke("DeathShakeCamera", timeToWait);

        if (Died != null)
        {
            Died();
        }

        return timeToWait;
    }

    /// <summary>
    /// Runs after the fall delay to shake the camera and play the impact sound.
    /// </summary>
    protected void DeathShakeCamera()
    {
        this.GameContext.TrackingCamera.Shake(0.8f, 0.7f);
        Audio.Play("hitground", HitGroundSoundEffect);
    }

    /// <summary>
    /// Zeros position and velocity and clears the sprite pose; the standing floor, combo counters
    /// and freeze flags are left as they were.
    /// </summary>
    public void Reset()
    {
        this.Position = Vector2.zero;
        this.Velocity = Vector2.zero;
        this._sprite.transform.localEulerAngles = Vector3.zero;
        this.Position = Vector2.zero;
        this._sprite.ResetPositionAndRotation();
    }

    /// <summary>
    /// Each call moves y velocity toward 150 by 2 * deltaTime of the gap, e.g. from 0 at 60 fps to
    /// 5; x velocity is untouched.
    /// </summary>
    public void Fly()
    {
        this._velocity = new Vector2(this._velocity.x, Mathf.Lerp(this._velocity.y, 150f, Time.deltaTime * 2f));
    }

    public void Jump()
    {
        this.Jump(false);
    }

    public void JumpMaxHeight()
    {
        this.Jump(true);
    }

    /// <summary>
    /// Launches from the current state without checking IsOnFloor, so callers decide when a jump is
    /// allowed. The cartwheel choice, y speed, particles and sounds all follow from the x velocity
    /// at the moment of the call.
    /// </summary>
    protected void Jump(bool pForceMaxJump)
    {
        if (this.IsJumpFrozen)
        {
            return;
        }
        PlayerProfileRegistry.Instance.ActiveProfile.Stats.TimesJumped++;
        // E.g. with MaximumHorizontalSpeed 10, an |x velocity| of 9.5 or more gives a cartwheel.
        this._isCartwheelJumping = Mathf.Abs(this._velocity.x) >= this.MaximumHorizontalSpeed * 0.95f;
        if (this._isCartwheelJumping)
        {
            // The spin direction opposes x velocity: moving left gives a positive angle rate and
            // moving right a negative one.
            this._cartwheelRotationSpeed = 9.42477798461914f * (this._velocity.x < 0f ? 1f : -1f);
            // The clip is rerolled only after a landing sets the flag again: 75 percent Cartwheel,
            // 25 percent Somersault.
            if (this._cartwheelCanChangeAnimation)
            {
                if (UnityEngine.Random.value <= 0.75f)
                {
                    this._cartwheelAnimation = PlayerBodySprite.BodySpriteClipId.Cartwheel;
                }
                else
                {
                    this._cartwheelAnimation = PlayerBodySprite.BodySpriteClipId.Somersault;
                }
                this._cartwheelCanChangeAnimation = false;
            }
            this.SpawnLandParticle(true);
        }
        else
        {
            this.SpawnLandParticle(false);
        }
        if (pForceMaxJump)
        {
            this._velocity.y = this.MaximumHorizontalSpeed * this.JumpHorizontalContribution;
        }
        else
        {
            // E.g. JumpSpeed 20, contribution 1.5 and |x| 16 give max(20, 24) = 24, so running
            // faster jumps higher.
            this._velocity.y = Mathf.Max(this.JumpSpeed, Mathf.Abs(this._velocity.x) * this.JumpHorizontalContribution);
        }
        // Clearing the floor makes Update treat the player as airborne; otherwise its IsOnFloor
        // branch would zero the new y velocity.
        this._standingOnFloor = null;
        if (this._isCartwheelJumping || pForceMaxJump)
        {
            Audio.PlayRandom(this._sprite.Voice.ComboJumpSoundEffects, this._myTransform);
        }
        else
        {
            Audio.PlayRandom(this._sprite.Voice.JumpSoundEffects, this._myTransform);
        }
        // Voice choice: with no combo and no cartwheel a plain jump voice plays, with a combo and
        // no cartwheel a combo voice plays, and any cartwheel plays only a cartwheel voice.
        if (this._sprite != null)
        {
            if (this._comboFloorCounter == 0)
            {
                if (!this._isCartwheelJumping)
                {
                    Audio.PlayRandom(this._sprite.Voice.JumpVoices, this._myTransform);
                }
            }
            else if (!this._isCartwheelJumping)
            {
                Audio.PlayRandom(this._sprite.Voice.ComboJumpVoices, this._myTransform);
            }
            if (this._isCartwheelJumping)
            {
                Audio.PlayRandom(this._sprite.Voice.CartwheelJumpVoices, this._myTransform);
            }
        }
        if (Jumped != null)
        {
            Jumped();
        }
    }

    /// <summary>
    /// Stores the desired direction, from -1 full left to 1 full right; it persists until changed,
    /// and values outside that range throw.
    /// </summary>
    public void Move(float pDirection)
    {
        if (pDirection < -1f || pDirection > 1f)
        {
            throw new ArgumentOutOfRangeException("pDirection");
        }
        this._desiredHorizontalMovement = pDirection;
    }

    /// <summary>
    /// The order matters: velocity changes first, then position moves, then the wall push and
    /// landing correct the new position using the feet the Position setter just updated.
    /// </summary>
    protected void Update()
    {
        if (!IsMovementFrozen)
        {
            this.UpdateMoving();
            this.UpdateFalling();
            // Standing keeps y velocity at zero; in the air, downward speed is capped at
            // MaximumFallSpeed.
            if (IsOnFloor)
            {
                _velocity.y = 0f;
            }
            else
            {
                _velocity.y = Mathf.Max(-MaximumFallSpeed, _velocity.y);
            }
            Position += _velocity * Time.deltaTime;
            Position += this._forcedVelocity * Time.deltaTime;
            // The forced push shrinks toward zero without crossing it: forced x 10 with decay 5
            // per second is 5 after one second and stops at 0 after two.
            Vector2 forcedVelocityDecayCalc = this._forcedVelocityDecay * Time.deltaTime;

            if (this._forcedVelocity.x > 0f)
                this._forcedVelocity.x = Mathf.Max(0f, this._forcedVelocity.x - forcedVelocityDecayCalc.x);
            else if (this._forcedVelocity.x < 0f)
                this._forcedVelocity.x = Mathf.Min(0, this._forcedVelocity.x - forcedVelocityDecayCalc.x);

            if (this._forcedVelocity.y > 0f)
                this._forcedVelocity.y = Mathf.Max(0f, this._forcedVelocity.y - forcedVelocityDecayCalc.y);
            else if (this._forcedVelocity.y < 0f)
                this._forcedVelocity.y = Mathf.Min(0, this._forcedVelocity.y - forcedVelocityDecayCalc.y);

            this.UpdateWallCollision();
            this.UpdateLanding();
            this.UpdatePickupCollection();

            // Keeps the player above the ground line: any y below zero snaps to 0.5.
            if (Position.y < 0f)
            {
                Position = new Vector2(Position.x, 0.5f);
            }
        }
        if (!IsAnimationFrozen)
        {
            UpdateAnimation();
        }
    }

    /// <summary>
    /// Picks a body clip from floor contact, cartwheel state and velocity, mirrors the sprite by
    /// direction and poses the cartwheel spin; it does nothing while the game is paused.
    /// </summary>
    protected void UpdateAnimation()
    {
        if (this.GameContext.IsPaused)
        {
            return;
        }

        if (this._sprite != null)
        {
            // isSlow holds when |x velocity| is at most 0.8 and isFast when it is at most 9, so
            // every isSlow value is also isFast.
            bool isSlow = Mathf.Abs(Velocity.x) <= 0.8f;
            bool isFast = Mathf.Abs(Velocity.x) <= 9f;
            PlayerBodySprite.BodySpriteClipId currentAnimation = this._sprite.CurrentClip;
            if (IsOnFloor)
            {
                if (isSlow) this._sprite.Play(PlayerBodySprite.BodySpriteClipId.Idle);
                else this._sprite.Play(PlayerBodySprite.BodySpriteClipId.Walk);
            }
            else if (this._isCartwheelJumping)
            {
                this._sprite.Play(this._cartwheelAnimation);
            }
            else if (Velocity.y < 0f)
            {
                // While falling with isFast, a previous Fall or static fall clip switches to
                // FallStraight and anything else starts Fall; otherwise a straight or static clip
                // switches to FallStatic and anything else starts FallRollup. The rising branch
                // below follows the same pattern with the Jump clips.
                if (isFast) this._sprite.Play(currentAnimation == PlayerBodySprite.BodySpriteClipId.Fall || currentAnimation == PlayerBodySprite.BodySpriteClipId.FallStatic || currentAnimation == PlayerBodySprite.BodySpriteClipId.FallStraightStatic ? PlayerBodySprite.BodySpriteClipId.FallStraight : PlayerBodySprite.BodySpriteClipId.Fall);
                else this._sprite.Play(currentAnimation == PlayerBodySprite.BodySpriteClipId.FallStraight || currentAnimation == PlayerBodySprite.BodySpriteClipId.FallStatic || currentAnimation == PlayerBodySprite.BodySpriteClipId.FallStraightStatic ? PlayerBodySprite.BodySpriteClipId.FallStatic : PlayerBodySprite.BodySpriteClipId.FallRollup);
            }
            else
            {
                if (isFast) this._sprite.Play(currentAnimation == PlayerBodySprite.BodySpriteClipId.Jump || currentAnimation == PlayerBodySprite.BodySpriteClipId.JumpStatic || currentAnimation == PlayerBodySprite.BodySpriteClipId.JumpStraightStatic ? PlayerBodySprite.BodySpriteClipId.JumpStraight : PlayerBodySprite.BodySpriteClipId.Jump);
                else this._sprite.Play(currentAnimation == PlayerBodySprite.BodySpriteClipId.JumpStraight || currentAnimation == PlayerBodySprite.BodySpriteClipId.JumpStatic || currentAnimation == PlayerBodySprite.BodySpriteClipId.JumpStraightStatic ? PlayerBodySprite.BodySpriteClipId.JumpStatic : PlayerBodySprite.BodySpriteClipId.JumpStaticUp);
            }
            // Mirroring follows x velocity on a floor above 0.8 and in the air above 9; otherwise
            // the sprite is unmirrored. E.g. on a floor at x velocity 5 it mirrors when moving
            // right, but in the air at 5 it does not.
            if ((isFast && (isSlow || !IsOnFloor)))
            {
                this._sprite.IsMirrored = false;
            }
            else
            {
                this._sprite.IsMirrored = Velocity.x > 0f;
            }
            // The offset (sin a, 1 - cos a) times HalfHeight keeps the point one HalfHeight above
            // the local origin fixed, so the sprite spins about that point; at angle pi/2 the
            // offset is (HalfHeight, HalfHeight).
            if (this._isCartwheelJumping)
            {
                float spriteHalfHeight = this._sprite.HalfHeight;
                this._cartwheelJumpAngle += this._cartwheelRotationSpeed * Time.deltaTime;
                this._sprite.transform.localEulerAngles = new Vector3(0f, 0f, this._cartwheelJumpAngle * Mathf.Rad2Deg);
                this._sprite.transform.localPosition = new Vector3(
                    Mathf.Sin(this._cartwheelJumpAngle) * spriteHalfHeight,
                    (1f - Mathf.Cos(this._cartwheelJumpAngle)) * spriteHalfHeight,
                    0f);
            }
            else
            {
                // Outside a cartwheel the pose is reset every frame, which clears a spin left over
                // when a landing ends the cartwheel.
                this._sprite.transform.localRotation = Quaternion.identity;
                this._sprite.transform.localPosition = Vector3.zero;
            }
        }
    }

    /// <summary>
    /// The walls sit symmetrically about x 0, with FullWidthInSegments times SegmentBaseWidth
    /// between them: 10 segments of 8 put them at -40 and 40. A foot past a wall moves Position so
    /// that foot touches the wall, and only velocity heading into that wall is dropped.
    /// </summary>
    protected void UpdateWallCollision()
    {
        if (this.GameContext != null && this.GameContext.TowerLayout != null)
        {
            float wallLeft = -this.GameContext.TowerLayout.FullWidthInSegments * this.GameContext.TowerLayout.SegmentBaseWidth / 2f;
            float wallRight = this.GameContext.TowerLayout.FullWidthInSegments * this.GameContext.TowerLayout.SegmentBaseWidth / 2f;
            if (this._leftFootPosition.x < wallLeft)
            {
                this.Position = new Vector2(wallLeft + FootWidth / 2f, this.Position.y);
                if (this._velocity.x < 0f)
                {
                    this._velocity.x = 0f;
                }
            }
            if (this._rightFootPosition.x > wallRight)
            {
                this.Position = new Vector2(wallRight - FootWidth / 2f, this.Position.y);
                if (this._velocity.x > 0f)
                {
                    this._velocity.x = 0f;
                }
            }
        }
    }

    /// <summary>
    /// Walks the floors from First and lands on the first solid, in-play floor the feet overlap
    /// that the player crossed going down this frame: above it last frame and at or below it now.
    /// </summary>
    protected void UpdateLanding()
    {
        if (this.FloorProvider == null)
        {
            return;
        }
        Vector2 position = this.Position;
        // Only _velocity goes into the previous position, so movement from forced velocity is not
        // counted in the crossing test.
        Vector2 prevPosition = position - this._velocity * Time.deltaTime;
        var floorsEnumerator = FloorProvider.Floors.First;
        while (floorsEnumerator != null)
        {
            Floor floor = floorsEnumerator.Value;
            if (floor.IsSolid && floor.IsInPlay && floor.Height >= position.y)
            {
                if (OverlapsFloorHorizontally(floor) && !IsOnFloor && _velocity.y < 0f && position.y <= floor.Height && prevPosition.y > floor.Height)
                {
                    _velocity.y = 0f;
                    this._isCartwheelJumping = false;
                    this._cartwheelCanChangeAnimation = true;
                    this._cartwheelJumpAngle = 0f;
                    _standingOnFloor = floor;
                    position = new Vector2(position.x, floor.Height);
                    this.Position = position;
                    this._tempLastLandedTime = Time.realtimeSinceStartup;
                    this.OnLandedOnFloor(floor);
                    break;
                }
                // The scan stops at the first solid, in-play floor above the player, so later
                // floors are never tested; the node where it stopped seeds the shadow search
                // below.
                if (floor.Height > position.y)
                {
                    break;
                }
            }
            floorsEnumerator = floorsEnumerator.Next;
        }
        // The shadow goes on the standing floor, or else on the first in-play floor at or below
        // the player that the feet overlap, searched backwards from where the landing scan
        // stopped, or from Last when the scan ran off the end.
        Floor shadowOnFloor = this._standingOnFloor;
        float shadowBaseHeight = 0f;
        float shadowScale = 1f;
        if (shadowOnFloor == null)
        {
            if (floorsEnumerator == null)
            {
                floorsEnumerator = FloorProvider.Floors.Last;
            }
            while (floorsEnumerator != null)
            {
                Floor floor = floorsEnumerator.Value;
                if (floor.IsInPlay && floor.Height <= position.y && OverlapsFloorHorizontally(floor))
                {
                    shadowOnFloor = floor;
                    break;
                }

                floorsEnumerator = floorsEnumerator.Previous;
            }
        }
        if (shadowOnFloor != null)
        {
            shadowBaseHeight = shadowOnFloor.Height;

            // Within a quarter of Shadow.scale.x of either end of the floor the shadow shrinks
            // linearly; with scale x 8 the margin is 2, and a player 1 inside the left end gets
            // 0.5.
            if (position.x < (shadowOnFloor.Left + Shadow.scale.x / 4f))
            {
                shadowScale = (position.x - shadowOnFloor.Left) / (Shadow.scale.x / 4f);
            }
            else if (position.x > (shadowOnFloor.Right - Shadow.scale.x / 4f))
            {
                shadowScale = (shadowOnFloor.Right - position.x) / (Shadow.scale.x / 4f);
            }
            else
            {
                shadowScale = 1f;
            }
        }
        if (this.Shadow != null)
        {
            this.Shadow.transform.localPosition = new Vector3(position.x, shadowBaseHeight, 0f);
            // Height above the shadow floor fades the shadow linearly over 12 units, and the
            // smaller of the edge and height factors wins: 6 above the middle of a floor with
            // ShadowScale 0.75 gives 0.75 * min(1, 0.5) = 0.375.
            this.Shadow.transform.localScale = Vector3.one * ShadowScale * Mathf.Min(shadowScale, 1f - Mathf.Clamp(Mathf.Abs(position.y - shadowBaseHeight) / 12f, 0f, 1f));
        }
    }

    protected void UpdatePickupCollection()
    {
    }

    /// <summary>
    /// Skipping at least one level adds the full level gain to the combo plus one combo jump, so
    /// landing on level 6 from level 3 adds 3. A one-level step up or any drop ends a running combo
    /// and resets both counters, and landing on the same level leaves them unchanged.
    /// </summary>
    protected void OnLandedOnFloor(Floor pFloor)
    {
        int currentLevel = GameContext.TowerLayout.GetFloorLevelAtHeight(pFloor.OriginalHeight);
        // Gained a combo bonus.
        if (currentLevel > this._lastFloorLevel + 1)
        {
            this._comboFloorCounter += currentLevel - this._lastFloorLevel;
            GiveComboJumps(1);
        }
        // Lost a combo.
        else if (currentLevel != this._lastFloorLevel)
        {
            if (this._comboFloorCounter > 0 && this.ComboFinished != null)
            {
                this.ComboFinished(this._comboJumps, this._comboFloorCounter);
            }
            this._comboFloorCounter = 0;
            this._comboJumps = 0;
        }

        this._lastFloorLevel = currentLevel;

        // The floor is told of the landing before LandedOnFloor listeners hear of it.
        pFloor.OnPlayerLandedOn(this.Player);

        if (LandedOnFloor != null)
        {
            LandedOnFloor(pFloor);
        }
    }

    /// <summary>
    /// Bursts the large or small landing prefab at the Player object's position, shifted 2 units
    /// along -z by LandingParticleOffset.
    /// </summary>
    protected void SpawnLandParticle(bool pLarge)
    {
        if (pLarge)
        {
            ParticleBurstManager.Instance.Burst(LandingParticlePrefab, this.Player.transform.position + this.LandingParticleOffset);
        }
        else
        {
            ParticleBurstManager.Instance.Burst(SmallLandingParticlePrefab, this.Player.transform.position + this.LandingParticleOffset);
        }
    }

    private readonly Vector3 LandingParticleOffset = new Vector3(0f, 0f, -2f);

    /// <summary>
    /// Adds to the combo jumps and reports the new totals; a negative count throws, and zero still
    /// raises ComboProgressed.
    /// </summary>
    public void GiveComboJumps(int pJumps)
    {
        if (pJumps < 0)
        {
            throw new ArgumentOutOfRangeException("pJumps");
        }
        this._comboJumps += pJumps;
        if (this.ComboProgressed != null)
        {
            this.ComboProgressed(this._comboJumps, this._comboFloorCounter);
        }
    }

    /// <summary>
    /// The standing floor is dropped when y is 0.1 or more from its height or the feet no longer
    /// overlap it; otherwise y snaps to its height. Gravity then applies only while airborne.
    /// </summary>
    protected void UpdateFalling()
    {
        if (this._standingOnFloor != null)
        {
            if (Mathf.Abs(this.Position.y - this._standingOnFloor.Height) >= 0.1f)
            {
                this._standingOnFloor = null;
            }
            else if (!this.OverlapsFloorHorizontally(this._standingOnFloor))
            {
                this._standingOnFloor = null;
            }
            else
            {
                this.Position = new Vector2(this.Position.x, this._standingOnFloor.Height);
            }
        }
        if (this.HasGravity && !IsOnFloor)
        {
            this._velocity.y += this.Gravity * Time.deltaTime;
        }
    }

    /// <summary>
    /// Eases x velocity toward direction times RunSpeed by rate * deltaTime of the gap: RunSpeed
    /// 10, direction 1 and rate 3 at 60 fps take it from 0 to 0.5 in one frame. Lerp clamps its
    /// fraction to 1, so at very low frame rates the velocity reaches the target at once. The
    /// result is clamped to MaximumHorizontalSpeed.
    /// </summary>
    protected void UpdateMoving()
    {
        float desiredSpeed = this._desiredHorizontalMovement * RunSpeed;
        if (UseTouchControl)
        {
            if ((desiredSpeed < 0f && _velocity.x < 0f) || (desiredSpeed > 0f && _velocity.x > 0f))
            {
                _velocity.x = Mathf.Lerp(_velocity.x, desiredSpeed, RunAccelerationTouch * Time.deltaTime);
            }
            else
            {
                _velocity.x = Mathf.Lerp(_velocity.x, desiredSpeed, RunTurnAccelerationTouch * Time.deltaTime);
            }
        }
        else
        {
            _velocity.x = Mathf.Lerp(_velocity.x, desiredSpeed, RunAcceleration * Time.deltaTime);
        }
        _velocity.x = Mathf.Clamp(_velocity.x, -MaximumHorizontalSpeed, MaximumHorizontalSpeed);
    }

    /// <summary>
    /// An inclusive test, so a foot exactly on an end of the floor counts as overlapping.
    /// </summary>
    protected bool OverlapsFloorHorizontally(Floor pFloor)
    {
        return _leftFootPosition.x <= pFloor.Right && _rightFootPosition.x >= pFloor.Left;
    }

    /// <summary>
    /// Puts the player at the floor's centre, stands it there and restarts combo tracking from that
    /// floor's level without scoring any level change, unlike a landing.
    /// </summary>
    public void PlaceOnFloor(Floor pFloor)
    {
        if (pFloor == null)
        {
            throw new ArgumentNullException("pFloor");
        }
        this.Position = new Vector2((pFloor.Left + pFloor.Right) / 2f, pFloor.Height);
        this._standingOnFloor = pFloor;
        this._lastFloorLevel = this.GameContext.TowerLayout.GetFloorLevelAtHeight(pFloor.OriginalHeight);
        this._comboFloorCounter = 0;
        this._comboJumps = 0;
        this._sprite.Play(PlayerBodySprite.BodySpriteClipId.Idle);
        if (PlacedOnFloor != null)
        {
            PlacedOnFloor(pFloor);
        }
    }

    /// <summary>
    /// Getting drops the transform's z; setting converts back with z 0 and also moves both foot
    /// points, which the wall and overlap tests rely on.
    /// </summary>
    public Vector2 Position
    {
        get { return this._myTransform.localPosition; }
        set
        {
            this._myTransform.localPosition = value;
            this._leftFootPosition = value + new Vector2(-FootWidth * 0.5f, 0f);
            this._rightFootPosition = value + new Vector2(FootWidth * 0.5f, 0f);
        }
    }

    /// <summary>
    /// Setting it leaves the standing floor alone, so a positive y set while standing is zeroed by
    /// the next Update.
    /// </summary>
    public Vector2 Velocity
    {
        get { return this._velocity; }
        set { this._velocity = value; }
    }

    public bool IsOnFloor
    {
        get { return this._standingOnFloor != null; }
    }

    public int CurrentCombo
    {
        get { return this._comboFloorCounter; }
    }

    public int CurrentComboJumps
    {
        get { return this._comboJumps; }
    }

    /// <summary>
    /// Replaces any current push with one that decays linearly to zero over pTime seconds; (20, 0)
    /// over 0.5 seconds decays at 40 per second.
    /// </summary>
    public void ApplyForcedVelocity(Vector2 pVelocity, float pTime)
    {
        this._forcedVelocity = pVelocity;
        this._forcedVelocityDecay = this._forcedVelocity / pTime;
    }

    /// <summary>
    /// Set by Jump, spun in UpdateAnimation, and cleared on landing or when jumping is frozen; the
    /// angle is in radians.
    /// </summary>
    protected bool _isCartwheelJumping;
    protected float _cartwheelRotationSpeed;
    protected float _cartwheelJumpAngle;
    protected PlayerBodySprite.BodySpriteClipId _cartwheelAnimation = PlayerBodySprite.BodySpriteClipId.Cartwheel;
    protected bool _cartwheelCanChangeAnimation = true;

    protected float _tempLastLandedTime;
}
