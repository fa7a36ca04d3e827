/*
 * Serializable audio entry holding a clip, a loop flag and an end frame.
 */
using System;
using UnityEngine;

[Serializable]
public class AudioData
{
    public AudioClip Clip;
    public bool Loop;
    public float EndFrame=-1;
}
