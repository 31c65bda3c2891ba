// Stand-in for the GoKit tweening plug-in: Go.to/from make tweens that a hidden Go MonoBehaviour advances each
// frame by Time.deltaTime (time-scale independent ones by Time.unscaledDeltaTime), setting the named properties or fields of the target by reflection.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public enum GoEaseType { Linear, ExpoIn, ExpoInOut, ElasticOut }

/// <summary>
/// GoKit's RestartFromBeginning, its value 0, has no name here. The default loopType of 0 still
/// restarts each iteration from the start, as that value does in GoKit.
/// </summary>
public enum GoLoopType { PingPong = 1 }

/// <summary>
/// GoKit also has LateUpdate and FixedUpdate. Here every tween is advanced from the Go object's
/// Update, with only the choice of scaled or unscaled time.
/// </summary>
public enum GoUpdateType { Update, TimeScaleIndependentUpdate }

public enum GoShakeType { Position, Eulers }

public class GoTweenConfig
{
    internal class Prop { public string name; public object value; public bool relative; public int shakeFrameMod; }

    internal readonly List<Prop> props = new List<Prop>();
    internal float delay;
    internal GoEaseType easeType = GoEaseType.Linear;
    internal GoUpdateType updateType = GoUpdateType.Update;
    internal int iterations = 1;
    public GoLoopType loopType;
    public Action<AbstractGoTween> onCompleteHandler;

    public GoTweenConfig position(Vector3 endValue, bool isRelative = false) { return Add("position", endValue, isRelative); }
    public GoTweenConfig localPosition(Vector3 endValue, bool isRelative = false) { return Add("localPosition", endValue, isRelative); }
    public GoTweenConfig eulerAngles(Vector3 endValue, bool isRelative = false) { return Add("eulerAngles", endValue, isRelative); }
    public GoTweenConfig scale(Vector3 endValue, bool isRelative = false) { return Add("localScale", endValue, isRelative); }
    public GoTweenConfig scale(float endValue, bool isRelative = false) { return scale(new Vector3(endValue, endValue, endValue), isRelative); }
    public GoTweenConfig floatProp(string propertyName, float endValue, bool isRelative = false) { return Add(propertyName, endValue, isRelative); }
    public GoTweenConfig setDelay(float seconds) { delay = seconds; return this; }
    public GoTweenConfig setEaseType(GoEaseType easeType) { this.easeType = easeType; return this; }
    public GoTweenConfig setUpdateType(GoUpdateType setUpdateType) { updateType = setUpdateType; return this; }
    public GoTweenConfig setIterations(int iterations) { this.iterations = iterations; return this; }
    public GoTweenConfig onComplete(Action<AbstractGoTween> onComplete) { onCompleteHandler = onComplete; return this; }

    internal GoTweenConfig Add(string name, object value, bool relative, int shakeFrameMod = 0)
    {
        // A second property with the same name replaces the first here. GoKit instead keeps the
        // first one and logs that the new one was not added.
        props.RemoveAll(p => p.name == name);
        props.Add(new Prop { name = name, value = value, relative = relative, shakeFrameMod = shakeFrameMod });
        return this;
    }
}

public abstract class AbstractGoTween
{
    internal Action<AbstractGoTween> onComplete;
    internal bool finished;
    internal GoUpdateType updateType;

    public virtual void destroy() { finished = true; }

    public void setOnCompleteHandler(Action<AbstractGoTween> onComplete) { this.onComplete = onComplete; }

    internal abstract bool Advance(float dt);
}

public class GoTween : AbstractGoTween
{
    private static readonly System.Random random = new System.Random();
    private readonly object target;
    private readonly float duration;
    private readonly bool isFrom, pingPong;
    private readonly int iterations;
    private readonly GoEaseType easeType;
    private readonly List<GoTweenConfig.Prop> props;
    private List<Action<float, bool>> channels;
    private float delayLeft, elapsed;

    internal GoTween(object target, float duration, GoTweenConfig config, bool isFrom)
    {
        this.target = target;
        this.duration = duration;
        this.isFrom = isFrom;
        pingPong = config.loopType == GoLoopType.PingPong;
        iterations = config.iterations;
        easeType = config.easeType;
        updateType = config.updateType;
        props = new List<GoTweenConfig.Prop>(config.props);
        delayLeft = config.delay;
        onComplete = config.onCompleteHandler;
        if (isFrom && target != null)
        {
            Begin();
            foreach (var channel in channels) channel(0f, false);
        }
    }

    internal override bool Advance(float dt)
    {
        var unityTarget = target as Object;
        if (finished || target == null || (unityTarget is Object && unityTarget == null)) return finished = true;
        if (delayLeft > 0f)
        {
            delayLeft -= dt;
            if (delayLeft > 0f) return false;
            dt = -delayLeft;
        }
        if (channels == null) Begin();
        elapsed += dt;
        var done = iterations > 0 && elapsed >= duration * iterations;
        float t;
        if (done) t = pingPong && iterations % 2 == 0 ? 0f : 1f;
        else if (duration <= 0f) t = 1f;
        else
        {
            t = elapsed % duration / duration;
            if (pingPong && (int)(elapsed / duration) % 2 == 1) t = 1f - t;
        }
        var eased = Ease(easeType, t);
        foreach (var channel in channels) channel(eased, done);
        if (!done) return false;
        finished = true;
        if (onComplete != null) onComplete(this);
        return true;
    }

    private void Begin()
    {
        channels = new List<Action<float, bool>>();
        foreach (var p in props)
        {
            var host = target;
            var member = Member(host, p.name);
            if (member == null && target is GameObject) member = Member(host = ((GameObject)target).transform, p.name);
            if (member == null && target is Component) member = Member(host = ((Component)target).transform, p.name);
            if (member == null) { Debug.Log("GoKit: " + target + " has no property " + p.name); continue; }
            var prop = member as PropertyInfo;
            var field = member as FieldInfo;
            Func<object> get = () => prop != null ? prop.GetValue(host) : field.GetValue(host);
            Action<object> set = v => { if (prop != null) prop.SetValue(host, v); else field.SetValue(host, v); };
            var current = get();
            if (p.shakeFrameMod > 0)
            {
                var magnitude = (Vector3)p.value;
                var frame = 0;
                channels.Add((f, done) =>
                {
                    if (done) set(current);
                    else if (frame++ % p.shakeFrameMod == 0)
                        set((Vector3)current + new Vector3(magnitude.x * Shake(f), magnitude.y * Shake(f), magnitude.z * Shake(f)));
                });
                continue;
            }
            var end = p.relative ? Sum(current, p.value) : p.value;
            var start = current;
            if (isFrom) { start = end; end = current; }
            channels.Add((f, done) => set(Lerp(start, end, f)));
        }
    }

    private static float Shake(float f) { lock (random) return (float)(random.NextDouble() * 2.0 - 1.0) * (1f - f); }

    private static MemberInfo Member(object host, string name)
    {
        const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
        for (var type = host.GetType(); type != null; type = type.BaseType)
        {
            var prop = type.GetProperty(name, flags);
            if (prop != null && prop.CanRead && prop.CanWrite && prop.GetIndexParameters().Length == 0) return prop;
            var field = type.GetField(name, flags);
            if (field != null && !field.IsInitOnly) return field;
        }
        return null;
    }

    private static object Sum(object a, object b)
    {
        if (a is float && b is float) return (float)a + (float)b;
        if (a is Vector3 && b is Vector3) return (Vector3)a + (Vector3)b;
        return b;
    }

    private static object Lerp(object a, object b, float t)
    {
        if (t == 0f) return a;
        if (t == 1f) return b;
        if (a is float && b is float) return (float)a + ((float)b - (float)a) * t;
        if (a is Vector3 && b is Vector3) return (Vector3)a + ((Vector3)b - (Vector3)a) * t;
        return t >= 1f ? b : a;
    }

    private static float Ease(GoEaseType type, float t)
    {
        if (t <= 0f || t >= 1f) return t;
        switch (type)
        {
            case GoEaseType.ExpoIn: return (float)Math.Pow(2, 10 * (t - 1));
            case GoEaseType.ExpoInOut:
                return t < 0.5f ? (float)Math.Pow(2, 20 * t - 10) / 2 : 1 - (float)Math.Pow(2, -20 * t + 10) / 2;
            case GoEaseType.ElasticOut:
                return (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * 2 * Math.PI / 3) + 1);
            default: return t;
        }
    }
}

public class Go : MonoBehaviour
{
    private static Go instance;
    private static readonly List<AbstractGoTween> tweens = new List<AbstractGoTween>();

    public static GoTween to(object target, float duration, GoTweenConfig config) { return Add(new GoTween(target, duration, config, false)); }

    public static GoTween from(object target, float duration, GoTweenConfig config) { return Add(new GoTween(target, duration, config, true)); }

    internal static GoTween Add(GoTween tween)
    {
        if (instance == null)
        {
            tweens.Clear();
            var go = new GameObject();
            go.name = "GoKit";
            instance = go.AddComponent<Go>();
        }
        tweens.Add(tween);
        return tween;
    }

    private void Update()
    {
        foreach (var tween in tweens.ToArray())
        {
            var dt = tween.updateType == GoUpdateType.TimeScaleIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime;
            try { if (tween.Advance(dt)) tweens.Remove(tween); }
            catch (Exception e) { tweens.Remove(tween); Debug.LogException(e); }
        }
    }
}

public static class GoKitTweenExtensions
{
    public static GoTween positionTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
    {
        return Go.to(self, duration, new GoTweenConfig().position(endValue, isRelative));
    }

    public static GoTween shake(this Transform self, float duration, Vector3 shakeMagnitude, GoShakeType shakeType = GoShakeType.Position, int frameMod = 1, bool useLocalProperties = false)
    {
        var name = shakeType == GoShakeType.Eulers ? "eulerAngles" : useLocalProperties ? "localPosition" : "position";
        return Go.to(self, duration, new GoTweenConfig().Add(name, shakeMagnitude, false, Math.Max(1, frameMod)));
    }
}
