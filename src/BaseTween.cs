/*
 * Declares the easing curves, play modes and per-step timing settings used by every transition
 * component.
 */
using System;
using UnityEngine;

public enum EaseType
{
    Linear,
    EaseInQuad,
    EaseOutQuad
}

public enum TweenType
{
    Once,
    Loop,
    PingPong
}

[System.Serializable]
public class TransitionParams
{
    public float duration;
    public float delay;
    public EaseType easing;
}

public class BaseTween : MonoBehaviour
{
}
