/*
 * Moves a transform between configured states: In, Out and optional named extras. Each state holds
 * a local position, rotation, scale, corner anchor, timing, ease and sound. A state's GoKit
 * TweenConfig is built from its values once and reused, so ApplyChanges must be called after
 * editing them. TweenTo runs a tween and returns its scaled duration, while SnapTo jumps there at
 * once; both fire the state's Entering event and can cascade to child bistates. Anchored states
 * add TransformBistateOffsetManager's corner offset so positions follow the screen edges.
 */
using System;
using System.Collections;
using UnityEngine;
using EVDAFEN;

[AddComponentMenu("Icy Tower Forever/Transform Bistate")]
public class TransformBistate : MonoBehaviour
{
    /// <summary>
    /// Multiplier applied to all bistate transition times and delays.
    /// </summary>
    public static float SpeedMultiplier = 0.85f;

    /// <summary>
    /// Points from which the position of this bistate can be anchored.
    /// Used to simplify creating mobile friendly menus that span multiple aspect ratios.
    /// </summary>
    public enum PositionAnchor
    {
        Center,
        TopLeft,
        TopCenter,
        TopRight,
        CenterLeft,
        CenterRight,
        BottomLeft,
        BottomCenter,
        BottomRight
    }

    /// <summary>
    /// One bistate state
    /// </summary>
    [Serializable]
    public class State
    {
        /// <summary>
        /// Identifier used to look up extra states.
        /// </summary>
        public string Id;

        public Vector3 Position = Vector3.zero;

        public Vector3 Scale = Vector3.one;

        /// <summary>
        /// Run through OnStart and OnComplete when a tween of this state begins or ends; SnapTo
        /// never calls them.
        /// </summary>
        public Action onStart;

        public Action onComplete;

        public Quaternion Rotation = Quaternion.identity;

        public PositionAnchor Anchor;

        public float TransitionTime;

        public float TransitionDelay;

        /// <summary>
        /// Example: with TransitionTime 0.4, delay 0.2 and multiplier 0.85, this gives (0.4 + 0.2)
        /// * 0.85 = 0.51 seconds.
        /// </summary>
        public float FullTransitionTime
        {
            get
            {
                return (TransitionTime + TransitionDelay) * SpeedMultiplier;
            }
        }

        /// <summary>
        /// Raised by both TweenTo and SnapTo as the state is entered, before any delay has elapsed.
        /// </summary>
        public event Action Entering;

        // NB: the tween parameter here is unused, but needed to use these methods
        // as delegates for the goKit tween config's onComplete and onStart methods

        public void OnStart(AbstractTween tween)
        {
            if (onStart != null) 
            {
                onStart();
            }
        }

        public void OnComplete(AbstractTween tween)
        {
            if (onComplete != null)
            {
                onComplete();
            }
        }

        public iTween.EaseType TransitionEaseType;

        public AudioClip SoundEffect;

        public TweenConfig GoKitTweenConfig;


        public void SignalEntering()
        {
            if (Entering != null)
            {
                Entering();
            }
        }
    }

    public State InState;

    public State OutState;

    /// <summary>
    /// Optional states, indexed numerically. Intended to be used to create more complex transitions.
    /// </summary>
    public State[] ExtraStates;

    public bool HideOnOut = true;

    public bool IgnoreTimeScale = true;

    public bool ManualControl;

    /// <summary>
    /// A bistate object can optionally transition its child bistates automatically if this flag is set.
    /// </summary>
    public bool RetriggerChildren;

    protected Transform _myTransform;

    protected void Awake()
    {
        // Only In and Out get configs here; extra states get theirs from ApplyChanges or lazily in
        // TweenTo.
        if (GetInState().GoKitTweenConfig == null)
        {
            SetupTweenConfig(GetInState());
        }
        if (GetOutState().GoKitTweenConfig == null)
        {
            SetupTweenConfig(GetOutState());
        }

        // Every bistate begins at its Out state.
        enabled = false;
        SnapOut();
    }

    private void SetupTweenConfig(State pState)
    {
        if (_myTransform == null)
        {
            _myTransform = transform;
        }

        TweenConfig tc = new TweenConfig();
        tc.easeType = TweenCompat.ConvertEaseType(pState.TransitionEaseType);
        tc.propertyUpdateType = IgnoreTimeScale ? UpdateType.TimeScaleIndependentUpdate : UpdateType.Update;
        // The anchor offset is baked into the config when it is built, so the tween's target
        // follows a later aspect-ratio change only once the config is rebuilt.
        tc.localPosition(pState.Position + GetOffset(pState));
        tc.localEulerAngles(pState.Rotation.eulerAngles);
        tc.scale(pState.Scale);
        tc.onStart(pState.OnStart);
        tc.onComplete(pState.OnComplete);

        pState.GoKitTweenConfig = tc;
    }

    /// <summary>
    /// Rebuild the tweens to reflect changed in/out state values
    /// </summary>
    public void ApplyChanges()
    {
        SetupTweenConfig(InState);
        SetupTweenConfig(OutState);

        for (int i = 0; i < ExtraStates.Length; ++i)
        {
            SetupTweenConfig(ExtraStates[i]);
        }
    }

    /// <summary>
    /// "in" and "out" are reserved ids. Extras are matched by Id in array order, the first match
    /// wins, and an unknown id returns null.
    /// </summary>
    public State GetNamedState(string pId)
    {
        if (pId == "in") 
        {
            return InState;
        }
        else if (pId == "out") 
        {
            return OutState;
        }
        else
        {
            if (ExtraStates != null)
            {
                for (int i = 0; i < ExtraStates.Length; ++i)
                {
                    if (ExtraStates[i].Id == pId)
                    {
                        return ExtraStates[i];
                    }
                }
            }
        }
        return null;
    }

    public State GetInState()
    {
        return InState;
    }

    public State GetOutState()
    {
        return OutState;
    }

    public float TweenIn()
    {
        // Uses the In state's own delay; TweenInWithDelay lets callers override it.
        return TweenInWithDelay(GetInState().TransitionDelay);
    }

    public float TweenInWithDelay(float pDelay)
    {
        float t = TweenTo(GetInState(), pDelay);
        return t;
    }

    public float TweenOut()
    {
        State s = GetOutState();
        float t = TweenTo(s, s.TransitionDelay);
        // HideThis is scheduled for when the scaled transition ends, and the CancelInvoke in
        // TweenTo drops it if another transition starts first.
        if (HideOnOut)
        {
            if (t > 0)
            {
                Invoke("HideThis", t);
            }
            else
            {
                HideThis();
            }
        }
        return t;
    }

    public void SnapIn()
    {
        SnapTo(GetInState());
    }

    public void SnapOut()
    {
        SnapTo(GetOutState());
    }

    protected float TweenTo(State pState, float pDelay)
    {
        if (_myTransform == null)
        {
            _myTransform = transform;
        }
        
        CancelInvoke();  // we are starting a transition so cancel any pending Hide operation that may still be pending
        
        // Ignore the transition and just snap, if the transition time is 0.
        if (pState.TransitionTime <= 0f)
        {
            SnapTo(pState);
            return 0;
        }


        if (pState.GoKitTweenConfig == null)
        {
            SetupTweenConfig(pState);
        }

        pState.SignalEntering();

        // The delay is written into the shared config, so it lasts until the next TweenTo for this
        // state overwrites it.
        pState.GoKitTweenConfig.delay = pDelay * SpeedMultiplier;

        // Killing the transform's running tweens first keeps an unfinished transition from
        // competing with the new one.
        Go.killAllTweensWithTarget((System.Object)_myTransform);
        Go.to((UnityEngine.Object)_myTransform, pState.TransitionTime * SpeedMultiplier, pState.GoKitTweenConfig).timeScale = 1.0f;

        

        if (pState.SoundEffect != null)
        {
            if (pDelay > 0.0f)
            {
                // The sound waits pDelay * SpeedMultiplier, the same scaled delay as the tween, so
                // it starts with the motion.
                StartCoroutine(DelayedSoundEffect(pDelay, pState.SoundEffect));
            }
            else
            {
                Audio.Play(pState.SoundEffect);
            }
        }

        if (RetriggerChildren)
        {
            var childStates = GetComponentsInChildren<TransformBistate>();
            foreach (var childState in childStates)
            {
                if(childState != this) //avoid self recursion
                {
                    // Children only tell In apart from everything else, so Out and extra states
                    // both send them TweenOut.
                    if (pState == InState)
                    {
                        childState.TweenIn();
                    }
                    else
                    {
                        childState.TweenOut();
                    }
                }
            }
        }

        // Example: TransitionTime 0.4 with delay 0.2 at multiplier 0.85 returns 0.51; the
        // zero-time snap path above returns 0.
        return (pState.TransitionTime + pDelay) * SpeedMultiplier;
    }

    protected IEnumerator DelayedSoundEffect(float pDelay, AudioClip pEffect)
    {
        yield return new WaitForSeconds(pDelay * SpeedMultiplier);
        Audio.Play(pEffect);
    }

    protected void SnapTo(State pState)
    {
        if (_myTransform == null)
        {
            _myTransform = transform;
        }

        pState.SignalEntering();
        Go.killAllTweensWithTarget((System.Object)_myTransform);

        // Sets all three components at once, using the same anchor offset the tween would target.
        _myTransform.localPosition = pState.Position + GetOffset(pState);
        _myTransform.localScale = pState.Scale;
        _myTransform.localRotation = pState.Rotation;

        if (RetriggerChildren)
        {
            var childStates = GetComponentsInChildren<TransformBistate>();
            foreach (var childState in childStates)
            {
                if(childState != this) //avoid self recursion
                {
                    if (pState == InState)
                    {
                        childState.SnapIn();
                    }
                    else
                    {
                        childState.SnapOut();
                    }
                }
            }
        }
    }

    protected void HideThis()
    {
    }
    
    protected void OnDestroy()
    {    
        if (_myTransform == null)
        {
            _myTransform = transform;
        }
        Go.killAllTweensWithTarget((System.Object)_myTransform);
    }

    protected Vector3 GetOffset(State pState)
    {
        // Each axis is adjusted on its own: Top anchors add corner.y and Bottom anchors subtract
        // it, Right anchors add corner.x and Left anchors subtract it, and Center adds nothing.
        // For example, corner (1.2, 0) with TopRight gives (1.2, 0, 0).
        var corner = TransformBistateOffsetManager.CornerOffset; 
        var result = Vector3.zero;
        
        if (pState.Anchor == PositionAnchor.TopLeft || pState.Anchor == PositionAnchor.TopCenter || pState.Anchor == PositionAnchor.TopRight)
        {
            result.y += corner.y;
        }
        else if (pState.Anchor == PositionAnchor.BottomLeft || pState.Anchor == PositionAnchor.BottomCenter || pState.Anchor == PositionAnchor.BottomRight)
        {
            result.y -= corner.y;
        }
        
        if (pState.Anchor == PositionAnchor.BottomRight || pState.Anchor == PositionAnchor.CenterRight || pState.Anchor == PositionAnchor.TopRight)
        {
             result.x += corner.x;
        }
        else if (pState.Anchor == PositionAnchor.BottomLeft || pState.Anchor == PositionAnchor.CenterLeft || pState.Anchor == PositionAnchor.TopLeft)
        {
             result.x -= corner.x;
        }
        
        return result;
    }
}
