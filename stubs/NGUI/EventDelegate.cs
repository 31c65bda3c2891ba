// Stand-in for NGUI's EventDelegate: a method of a MonoBehaviour named as a string, called by
// reflection with its parameters' values.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    [Serializable]
    public class Parameter
    {
        public object value { get; set; }
    }

    private readonly MonoBehaviour target;
    private readonly MethodInfo method;

    public Parameter[] parameters { get; private set; }

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        this.target = target;
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (var t = target != null ? target.GetType() : null; t != null && method == null; t = t.BaseType)
            method = t.GetMethod(methodName, flags);
        if (method == null) Debug.Log("EventDelegate: no method " + methodName + " on " + target);
        parameters = new Parameter[method != null ? method.GetParameters().Length : 0];
        for (var i = 0; i < parameters.Length; i++) parameters[i] = new Parameter();
    }

    /// <summary>
    /// Contains compares references here, so a separate delegate for the same target and method is
    /// added again. NGUI's EventDelegate compares target and method name and skips such a delegate.
    /// </summary>
    public static void Add(List<EventDelegate> list, EventDelegate ev)
    {
        if (list != null && ev != null && !list.Contains(ev)) list.Add(ev);
    }

    internal static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (var ev in list.ToArray()) if (ev != null) ev.Execute();
    }

    private void Execute()
    {
        if (method == null || target == null) return;
        var infos = method.GetParameters();
        var args = new object[infos.Length];
        for (var i = 0; i < args.Length; i++)
        {
            var type = infos[i].ParameterType;
            var v = parameters[i].value;
            if (v == null) args[i] = type.IsValueType ? Activator.CreateInstance(type) : null;
            else if (type.IsInstanceOfType(v)) args[i] = v;
            else args[i] = type.IsEnum ? Enum.ToObject(type, v) : Convert.ChangeType(v, type);
        }
        try { method.Invoke(target, args); }
        catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
    }
}
