// Stand-in for the LeanTween tweening library: move, rotate and scale tweens on a GameObject or
// a RectTransform, advanced every frame by a runner object kept across scenes. A tween ends
// exactly on its target; a loop count of -1 repeats it until its object is gone.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType
{
    linear,
    easeInOutSine,
    easeInBack,
    easeInOutBack,
    easeOutElastic,
    easeSpring,
    easeShake
}

public class LTDescr
{
    internal Transform target;
    internal Vector3 from;
    internal Vector3 to;
    internal Action<Vector3> apply;
    internal float duration;
    internal float elapsed;
    internal int loopCount;
    internal bool destroyOnComplete;
    internal LeanTweenType ease = LeanTweenType.linear;

    public LTDescr setEase(LeanTweenType easeType)
    {
        ease = easeType;
        return this;
    }

    public LTDescr setEaseOutElastic()
    {
        return setEase(LeanTweenType.easeOutElastic);
    }

    public LTDescr setEaseInBack()
    {
        return setEase(LeanTweenType.easeInBack);
    }

    public LTDescr setLoopCount(int loops)
    {
        loopCount = loops;
        return this;
    }

    public LTDescr setDestroyOnComplete(bool doesDestroy)
    {
        destroyOnComplete = doesDestroy;
        return this;
    }

    internal static float Ease(LeanTweenType type, float t)
    {
        const float c1 = 1.70158f, c2 = c1 * 1.525f, c3 = c1 + 1f;
        switch (type)
        {
            case LeanTweenType.easeInOutSine:
                return -((float)Math.Cos(Math.PI * t) - 1f) / 2f;
            case LeanTweenType.easeInBack:
                return c3 * t * t * t - c1 * t * t;
            case LeanTweenType.easeInOutBack:
                return t < 0.5f
                    ? (float)(Math.Pow(2 * t, 2) * ((c2 + 1) * 2 * t - c2)) / 2f
                    : (float)(Math.Pow(2 * t - 2, 2) * ((c2 + 1) * (t * 2 - 2) + c2) + 2) / 2f;
            case LeanTweenType.easeOutElastic:
            // easeSpring uses the elastic curve here, and easeShake falls to the linear default,
            // unlike LeanTween's own spring and shake curves.
            case LeanTweenType.easeSpring:
                return t >= 1f ? 1f : (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * (2 * Math.PI / 3)) + 1);
            default:
                return t;
        }
    }
}

public class LeanTween : MonoBehaviour
{
    static LeanTween runner;
    readonly List<LTDescr> tweens = new List<LTDescr>();

    static LTDescr Add(Transform target, Vector3 from, Vector3 to, float time, Action<Vector3> apply)
    {
        if (runner == null)
        {
            GameObject go = new GameObject("~LeanTween");
            DontDestroyOnLoad(go);
            runner = go.AddComponent<LeanTween>();
        }
        LTDescr tween = new LTDescr { target = target, from = from, to = to, duration = time, apply = apply };
        runner.tweens.Add(tween);
        return tween;
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return Add(t, t.position, to, time, v => t.position = v);
    }

    /// <summary>
    /// The tween moves localPosition, whereas LeanTween's RectTransform move animates
    /// anchoredPosition3D, so results differ when anchors are not centred.
    /// </summary>
    public static LTDescr move(RectTransform rectTrans, Vector3 to, float time)
    {
        return Add(rectTrans, rectTrans.localPosition, to, time, v => rectTrans.localPosition = v);
    }

    public static LTDescr rotate(RectTransform rectTrans, float to, float time)
    {
        return Add(rectTrans, new Vector3(0f, 0f, rectTrans.localRotation.eulerAngles.z), new Vector3(0f, 0f, to), time,
            v => rectTrans.localRotation = Quaternion.Euler(0f, 0f, v.z));
    }

    public static LTDescr scale(RectTransform rectTrans, Vector3 to, float time)
    {
        return Add(rectTrans, rectTrans.localScale, to, time, v => rectTrans.localScale = v);
    }

    void Update()
    {
        foreach (LTDescr tween in tweens.ToArray())
        {
            if (tween.target == null)
            {
                tweens.Remove(tween);
                continue;
            }
            tween.elapsed += Time.deltaTime;
            float ratio = tween.duration <= 0f ? 1f : Mathf.Clamp01(tween.elapsed / tween.duration);
            if (ratio < 1f)
            {
                tween.apply(Vector3.LerpUnclamped(tween.from, tween.to, LTDescr.Ease(tween.ease, ratio)));
            }
            else if (tween.loopCount < 0 || tween.loopCount > 1)
            {
                if (tween.loopCount > 1) tween.loopCount--;
                tween.elapsed = 0f;
                tween.apply(tween.from);
            }
            else
            {
                tween.apply(tween.to);
                tweens.Remove(tween);
                if (tween.destroyOnComplete) Destroy(tween.target.gameObject);
            }
        }
    }
}
