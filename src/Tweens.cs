/*
 * Inspector-editable settings for a single tween, with no behaviour of its own.
 */
using System;
using UnityEngine;

[Serializable]
public class Tweens
{
  public Vector3 initialVector;
  public Vector3 finalVector;
  public float startingWait;
  public TweenType tweenType;
  public LeanTweenType type;
  public float speed = 0.1f;
}
