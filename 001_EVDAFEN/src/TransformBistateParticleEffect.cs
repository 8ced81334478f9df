/*
 * Plays a particle system each time the sibling TransformBistate enters its In state, first
 * waiting that state's own TransitionDelay.
 */
using UnityEngine;
using EVDAFEN;

[RequireComponent(typeof(TransformBistate))]
public class TransformBistateParticleEffect : MonoBehaviour
{
    public ParticleSystem ParticleSystemPrefab;
    public ParticleSystem ParticleSystem;

    TransformBistate _tfb;
    ParticleSystem _psystem;

    void Start()
    {
        _tfb = GetComponent<TransformBistate>();
        if (ParticleSystem != null)
        {
            _psystem = ParticleSystem;
        }
        else
        {
            // If no system is assigned, a copy of the prefab is created at this object's origin,
            // parented to it, and kept from playing until the In state is entered.
            _psystem = Instantiate(ParticleSystemPrefab, transform.position, Quaternion.identity) as ParticleSystem;
            _psystem.playOnAwake = false;
            _psystem.transform.parent = transform;
            _psystem.transform.localPosition = Vector3.zero;
        }

        _tfb.InState.Entering += OnEntered;
    }

    void OnEntered()
    {
        uFuga.Instance.Delay(_tfb.GetInState().TransitionDelay, delegate {
            _psystem.Play();
        });
    }
}
