/*
 * Asset holding one voice skin's clip sets for jumps, combo jumps, cartwheels, falling and combo
 * crescendos.
 */
using UnityEngine;
using EVDAFEN;

public class VoiceSkinManifest : ScriptableObject
{
    public AudioClip[] JumpSoundEffects;

    public AudioClip[] JumpVoices;

    public AudioClip[] ComboJumpSoundEffects;

    public AudioClip[] ComboJumpVoices;

    public CrescendoData[] ComboCrescendo;

    public AudioClip[] CartwheelJumpVoices;

    public AudioClip[] FallingVoices;
}
