/*
 * Serializable data holding one floor look: end pieces, segments by width, signs, jump sounds,
 * particle effects, extra assets and an animation curve.
 */
using System;
using UnityEngine;

[Serializable]
public class FloorSkin
{
    public string Id;
    public Transform[] LeftEndSegments;
    public Transform[] RightEndSegments;
    public Transform[] OneWidthSegments;
    public Transform[] TwoWidthSegments;
    public Transform[] ThreeWidthSegments;
    public Transform[] Signs;
    public AudioClip[] JumpSounds;
    public ParticleSystem DisintegrateParticles;
    public ParticleSystem ShakeParticles;
    public UnityEngine.Object[] ExtraAssets;
    public AnimationCurve AnimationCurve;
}
