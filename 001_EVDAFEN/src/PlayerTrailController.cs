/*
 * Shows a particle trail after high jumps and fades it out. Awake clones the branding's high-jump
 * trail under this object, and Start records its emission rate as the peak and subscribes to the
 * movement events. A jump whose y velocity exceeds JumpSpeedThreshold restarts emission at the
 * peak; Update then lowers the rate linearly over FadeTime and switches emission off, and being
 * placed on a floor switches it off at once.
 */
using System;
using UnityEngine;

using EVDAFEN;

public class PlayerTrailController : MonoBehaviour
{
    public PlayerMovement Movement;
    public float JumpSpeedThreshold;
    public float FadeTime;

    private ParticleSystem _trailParticles;

    private float _maximumEmissionRate;
    private float _emissionTimer;

    private void Awake()
    {
        this._trailParticles = UnityEngine.Object.Instantiate(BrandingManifest<IcyTowerBranding>.Instance.HighJumpTrail) as ParticleSystem;
        this._trailParticles.transform.parent = this.transform;
        this._trailParticles.transform.localPosition = Vector3.zero;
    }

    private void Start()
    {
        this._maximumEmissionRate = this._trailParticles.emissionRate;
        this.Movement.Jumped += new Action(OnJumped);
        this.Movement.PlacedOnFloor += new Action<Floor>(OnPlaced);
        this.Movement.LandedOnFloor += new Action<Floor>(OnLanded);
    }

    private void Update()
    {
        if (this._emissionTimer > 0f)
        {
            this._emissionTimer -= Time.deltaTime;
            if (this._emissionTimer > 0f)
            {
                // E.g. a peak of 40 with FadeTime 1 gives 20 halfway through the fade.
                this._trailParticles.emissionRate = this._maximumEmissionRate * this._emissionTimer / this.FadeTime;
            }
            else
            {
                this._trailParticles.enableEmission = false;
            }
        }
    }

    private void OnJumped()
    {
        // Jumped fires at the end of Jump, so this reads the new y velocity.
        if (this.Movement.Velocity.y > this.JumpSpeedThreshold)
        {
            this._trailParticles.emissionRate = this._maximumEmissionRate;
            this._trailParticles.enableEmission = true;
            this._emissionTimer = this.FadeTime;
        }
    }

    private void UpdateTrailEmissionRate(float pRate)
    {
    }

    private void EndTrailEmission()
    {
    }

    private void OnLanded(Floor pFloor)
    {
    }

    private void OnPlaced(Floor pFloor)
    {
        this._trailParticles.enableEmission = false;
    }
}
