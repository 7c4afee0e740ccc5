// Stand-in for LeanTween (the tweening library): not LeanTween; a small replacement that moves a
// position, an anchored position or a scale from its current value to a target, frame by frame on
// scaled time, with a linear or back ease. It logs each tween it is asked for.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType
{
    linear,
    easeOutBack,
    easeInOutBack,
}

public class LTDescr
{
    // The overshoot of the back eases.
    private const float Back = 1.70158f;

    private readonly UnityEngine.Object target;
    private readonly Func<Vector3> get;
    private readonly Action<Vector3> set;
    private readonly Vector3 from;
    private readonly Vector3 to;
    private readonly float duration;
    private float elapsed;
    private LeanTweenType ease = LeanTweenType.linear;

    internal LTDescr(UnityEngine.Object target, Func<Vector3> get, Action<Vector3> set, Vector3 to, float duration)
    {
        this.target = target;
        this.get = get;
        this.set = set;
        this.to = to;
        this.duration = duration;
        from = get();
    }

    public LTDescr setEase(LeanTweenType easeType)
    {
        ease = easeType;
        return this;
    }

    // Advances by the frame's step; true once the tween is over (ended on its target, or its
    // object was destroyed).
    internal bool Advance(float step)
    {
        if (target == null)
        {
            return true;
        }
        elapsed += step;
        if (duration <= 0f || elapsed >= duration)
        {
            set(to);
            return true;
        }
        set(from + (to - from) * Ease(elapsed / duration));
        return false;
    }

    private float Ease(float t)
    {
        switch (ease)
        {
            case LeanTweenType.easeOutBack:
                t -= 1f;
                return t * t * ((Back + 1f) * t + Back) + 1f;
            case LeanTweenType.easeInOutBack:
                float s = Back * 1.525f;
                t *= 2f;
                if (t < 1f)
                {
                    return 0.5f * (t * t * ((s + 1f) * t - s));
                }
                t -= 2f;
                return 0.5f * (t * t * ((s + 1f) * t + s) + 2f);
            default:
                return t;
        }
    }
}

public static class LeanTween
{
    private static readonly List<LTDescr> tweens = new List<LTDescr>();

    static LeanTween()
    {
        Engine.FrameTick += Tick;
        Engine.Resetting += tweens.Clear;
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        Debug.Log("LeanTween.move " + gameObject.name + " to " + to + " in " + time + "s");
        return Add(new LTDescr(gameObject, () => gameObject.transform.position, v => gameObject.transform.position = v, to, time));
    }

    public static LTDescr move(RectTransform rectTransform, Vector3 to, float time)
    {
        Debug.Log("LeanTween.move " + rectTransform.gameObject.name + " (anchored) to " + to + " in " + time + "s");
        return Add(new LTDescr(rectTransform, () => rectTransform.anchoredPosition, v => rectTransform.anchoredPosition = v, to, time));
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        Debug.Log("LeanTween.scale " + gameObject.name + " to " + to + " in " + time + "s");
        return Add(new LTDescr(gameObject, () => gameObject.transform.localScale, v => gameObject.transform.localScale = v, to, time));
    }

    private static LTDescr Add(LTDescr tween)
    {
        tweens.Add(tween);
        return tween;
    }

    private static void Tick()
    {
        float step = Time.deltaTime;
        foreach (LTDescr tween in tweens.ToArray())
        {
            if (tween.Advance(step))
            {
                tweens.Remove(tween);
            }
        }
    }
}
