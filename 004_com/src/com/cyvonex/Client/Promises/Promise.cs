/*
 * Holds a value or an error, set once by Resolve or Reject; any later call to either is ignored.
 * Then and Catch each return a new promise and register a closure that settles it from this
 * promise's outcome. Closures run in the order they were added once this promise settles, and any
 * added after that run at once. Then passes a rejection on unchanged and rejects its promise when
 * the handler throws. Catch's promise settles only when this one resolves.
 */
using System;
using System.Collections.Generic;

namespace com.cyvonex.Client.Promises
{
    /// <summary>
    /// A promise settled by its creator with Resolve or Reject; handlers added later run at once
    /// </summary>
    public class Promise<T> : IPromise<T>
    {
        private enum State { Pending, Resolved, Rejected }

        private State _state = State.Pending;
        private T _value;
        private Exception _error;
        private readonly List<Action> _handlers = new List<Action>();

        public void Resolve(T value)
        {
            if (_state != State.Pending)
                return;

            _value = value;
            _state = State.Resolved;
            // The state is set before the handlers run, so AddHandler calls made during the run
            // execute at once and are not queued.
            RunHandlers();
        }

        public void Reject(Exception ex)
        {
            if (_state != State.Pending)
                return;

            _error = ex;
            _state = State.Rejected;
            RunHandlers();
        }

        public IPromise<T> Then(Action<T> onResolved)
        {
            var next = new Promise<T>();
            AddHandler(() =>
            {
                if (_state == State.Rejected)
                {
                    next.Reject(_error);
                    return;
                }

                try
                {
                    onResolved(_value);
                }
                catch (Exception ex)
                {
                    // The handler's exception becomes the next promise's error, so a later Catch
                    // receives it.
                    next.Reject(ex);
                    return;
                }
                next.Resolve(_value);
            });
            return next;
        }

        public IPromise<T> Catch(Action<Exception> onRejected)
        {
            var next = new Promise<T>();
            AddHandler(() =>
            {
                if (_state == State.Resolved)
                    next.Resolve(_value);
                else
                    onRejected(_error);
            });
            return next;
        }

        private void AddHandler(Action handler)
        {
            if (_state == State.Pending)
                _handlers.Add(handler);
            else
                handler();
        }

        private void RunHandlers()
        {
            foreach (Action handler in _handlers.ToArray())
                handler();
            _handlers.Clear();
        }
    }
}
