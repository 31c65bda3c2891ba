// Stand-in for the IMVU Unity SDK's promise (IMVU.Promise<T>): settles at once, runs callbacks when settled;
// an exception thrown by a callback rejects the promise that Then returned.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace IMVU
{
    public class Promise<T>
    {
        private bool settled;
        private T result;
        private Exception error;
        private readonly List<Action> waiting = new List<Action>();

        internal static Promise<T> Resolved(T value) { var p = new Promise<T>(); p.Resolve(value); return p; }

        internal void Resolve(T value) { Settle(value, null); }

        internal void Reject(Exception e) { Settle(default(T), e ?? new Exception("rejected")); }

        private void Settle(T value, Exception e)
        {
            if (settled) return;
            settled = true;
            result = value;
            error = e;
            var run = waiting.ToArray();
            waiting.Clear();
            foreach (var a in run) a();
        }

        private void OnSettled(Action a) { if (settled) a(); else waiting.Add(a); }

        public Promise<T> Then(Action<T> onResolved) { return Then(onResolved, null); }

        public Promise<T> Then(Action<T> onResolved, Action<Exception> onRejected)
        {
            var next = new Promise<T>();
            OnSettled(() =>
            {
                try
                {
                    if (error == null) { if (onResolved != null) onResolved(result); }
                    else if (onRejected != null) onRejected(error);
                }
                catch (Exception e) { Debug.LogError(e); next.Reject(e); return; }
                if (error == null) next.Resolve(result); else next.Reject(error);
            });
            return next;
        }

        public Promise<U> Then<U>(Func<T, Promise<U>> onResolved)
        {
            var next = new Promise<U>();
            OnSettled(() =>
            {
                if (error != null) { next.Reject(error); return; }
                Promise<U> inner;
                try { inner = onResolved(result); }
                catch (Exception e) { Debug.LogError(e); next.Reject(e); return; }
                if (inner == null) next.Reject(new Exception("no promise returned"));
                else inner.OnSettled(() => { if (inner.error == null) next.Resolve(inner.result); else next.Reject(inner.error); });
            });
            return next;
        }

        public static Promise<List<T>> All(IEnumerable<Promise<T>> promises)
        {
            var all = new Promise<List<T>>();
            var list = new List<Promise<T>>(promises ?? new Promise<T>[0]);
            var left = list.Count;
            if (left == 0) all.Resolve(new List<T>());
            foreach (var p in list)
            {
                var each = p;
                each.OnSettled(() =>
                {
                    if (each.error != null) { all.Reject(each.error); return; }
                    if (--left == 0) all.Resolve(list.ConvertAll(x => x.result));
                });
            }
            return all;
        }
    }
}
