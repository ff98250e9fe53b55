// Stand-in for the DOTween tween library (DG.Tweening): tweens, sequences, eases and shortcut methods.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening;

public delegate void TweenCallback();

public enum Ease { Linear, OutQuad, OutBack, InBack, OutExpo }

public abstract class Tween
{
    internal float duration, elapsed;
    internal Ease ease = Ease.OutQuad;
    internal int loops = 1, loopIndex = -1;
    internal bool unscaled, killed, nested, completed;
    internal TweenCallback onComplete;
    internal UnityEngine.Object target;

    internal Tween() { DOTween.active.Add(this); }

    internal float Total => loops < 0 ? float.PositiveInfinity : duration * Math.Max(loops, 1);
    internal float Span => nested && loops < 0 ? duration : Total;
    internal virtual bool TargetGone => !(target is null) && !target;

    // Moves to time t (0..Total) on this tween's own timeline.
    internal void Seek(float t)
    {
        int li; float p;
        if (duration <= 0 || t >= Span) { li = Math.Max(loops, 1) - 1; p = duration; }
        else { li = (int)(t / duration); p = t - li * duration; }
        if (li != loopIndex) { if (loopIndex >= 0) Rewind(); loopIndex = li; }
        Goto(p);
    }
    internal abstract void Goto(float p);
    internal abstract void Rewind();
    internal void Complete() { completed = true; onComplete?.Invoke(); }

    /// <summary>
    /// Play does nothing in this stub, where tweens always run; in DOTween it resumes a paused
    /// tween.
    /// </summary>
    public void Play() { }
    public void Kill(bool complete = false)
    {
        if (killed) return;
        if (complete && !completed) { Goto(duration); Complete(); }
        killed = true;
    }
}

public class Tweener : Tween
{
    readonly Func<Action<float>> setup;
    Action<float> apply;
    internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> setup) { this.target = target; this.duration = duration; this.setup = setup; }
    internal override void Goto(float p)
    {
        if (TargetGone) return;
        apply ??= setup();
        apply(duration <= 0 ? 1f : Eases.Evaluate(ease, p / duration));
    }
    internal override void Rewind() { if (apply != null && !TargetGone) apply(0f); }
}

public class Sequence : Tween
{
    sealed class Item { public float at; public Tween tween; public TweenCallback callback; public bool fired; }
    readonly List<Item> items = new();
    float lastStart;

    Sequence Add(float at, Tween t)
    {
        if (t is null) return this;
        t.nested = true; DOTween.active.Remove(t);
        items.Add(new Item { at = at, tween = t });
        duration = Math.Max(duration, at + t.Span);
        return this;
    }
    public Sequence Append(Tween t) { lastStart = duration; return Add(duration, t); }
    public Sequence Join(Tween t) => Add(lastStart, t);
    public Sequence Insert(float atPosition, Tween t) => Add(atPosition, t);
    public Sequence AppendInterval(float interval) { duration += interval; return this; }
    public Sequence InsertCallback(float atPosition, TweenCallback callback)
    {
        items.Add(new Item { at = atPosition, callback = callback });
        duration = Math.Max(duration, atPosition);
        return this;
    }

    internal override void Goto(float p)
    {
        foreach (var it in items.OrderBy(i => i.at).ToArray())
        {
            if (p < it.at) continue;
            if (it.callback != null) { if (!it.fired) { it.fired = true; it.callback(); } continue; }
            var t = it.tween;
            if (t.killed || t.completed) continue;
            if (t.TargetGone) { t.killed = true; continue; }
            float tot = t.Span, local = Math.Min(p - it.at, tot);
            t.Seek(local);
            if (local >= tot) t.Complete();
        }
    }
    internal override void Rewind()
    {
        foreach (var it in Enumerable.Reverse(items))
        {
            it.fired = false;
            if (it.tween is null || it.tween.killed) continue;
            it.tween.completed = false; it.tween.Rewind(); it.tween.loopIndex = -1;
        }
    }
}

internal static class Eases
{
    const float S = 1.70158f;
    internal static float Evaluate(Ease e, float t) => e switch
    {
        Ease.Linear => t,
        Ease.OutBack => (t - 1) * (t - 1) * ((S + 1) * (t - 1) + S) + 1,
        Ease.InBack => t * t * ((S + 1) * t - S),
        Ease.OutExpo => t >= 1 ? 1 : 1 - Mathf.Pow(2, -10 * t),
        _ => t * (2 - t),
    };
}

public static class DOTween
{
    internal static readonly List<Tween> active = new();

    public static Sequence Sequence() => new Sequence();
    public static int KillAll()
    {
        var all = active.ToArray();
        active.Clear();
        foreach (var t in all) t.Kill();
        return all.Length;
    }

    // Called once per frame by the engine host.
    internal static void Update(float dt, float unscaledDt)
    {
        foreach (var t in active.ToArray())
        {
            if (t.killed || t.nested) { active.Remove(t); continue; }
            if (t.TargetGone) { t.killed = true; active.Remove(t); continue; }
            t.elapsed += t.unscaled ? unscaledDt : dt;
            bool done = t.elapsed >= t.Total;
            t.Seek(done ? t.Total : t.elapsed);
            if (done && !t.killed)
            {
                active.Remove(t);
                t.killed = true;
                t.Complete();
            }
        }
    }
}

public static class TweenSettingsExtensions
{
    public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
    public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
    public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
    public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
}

public static class ShortcutExtensions
{
    static Tweener Float(UnityEngine.Object target, float duration, Func<float> get, Action<float> set, float end) =>
        new Tweener(target, duration, () => { var s = get(); return k => set(s + (end - s) * k); });

    public static Tweener DOScale(this Transform target, float endValue, float duration) =>
        new Tweener(target, duration, () => { var s = target.localScale; var e = new Vector3(endValue, endValue, endValue);
            return k => target.localScale = Vector3.LerpUnclamped(s, e, k); });
    public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration) =>
        new Tweener(target, duration, () => { Vector3 s = target.anchoredPosition;
            return k => target.anchoredPosition = Vector3.LerpUnclamped(s, endValue, k); });
    public static Tweener DOMoveY(this Transform t, float endValue, float duration) =>
        Float(t, duration, () => t.position.y, v => { var p = t.position; p.y = v; t.position = p; }, endValue);
    public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration) =>
        Float(t, duration, () => t.localPosition.x, v => { var p = t.localPosition; p.x = v; t.localPosition = p; }, endValue);
    public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration) =>
        Float(t, duration, () => t.localPosition.y, v => { var p = t.localPosition; p.y = v; t.localPosition = p; }, endValue);
    public static Tweener DOFade(this UnityEngine.UI.Graphic g, float endValue, float duration) =>
        Float(g, duration, () => g.color.a, v => { var c = g.color; c.a = v; g.color = c; }, endValue);
    public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration) =>
        Float(r, duration, () => r.color.a, v => { var c = r.color; c.a = v; r.color = c; }, endValue);
    public static Tweener DOFade(this CanvasGroup g, float endValue, float duration) =>
        Float(g, duration, () => g.alpha, v => g.alpha = v, endValue);
}
