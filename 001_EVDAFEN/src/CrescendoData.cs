/*
 * Serializable wrapper around one AudioClip array, so clip arrays can be nested.
 */
using System;
using UnityEngine;

[Serializable]
public class CrescendoData
{
    public AudioClip[] Crescendo;
}
