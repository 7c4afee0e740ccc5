/*
 * Tween targets: position zero, rotation one, scale two.
 */
using UnityEngine;

#pragma warning disable 0162

public enum TweenType
{
    position,
    rotation,
    scale,
}
