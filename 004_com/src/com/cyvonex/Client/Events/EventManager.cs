using System;
using System.Collections.Generic;
using com.cyvonex.Shared.Events;

namespace com.cyvonex.Client.Events
{
    /// <summary>
    /// The client's event bus: handlers subscribe to a hook and get every event broadcast for it
    /// </summary>
    public static class EventManager
    {
        /// <summary>
        /// The event of a hook that carries nothing but the hook
        /// </summary>
        private class HookEventArgs : BaseEventArgs
        {
            public HookEventArgs(HookType type) : base(type) { }
        }

        private static readonly Dictionary<HookType, List<Action<BaseEventArgs>>> _handlers = new Dictionary<HookType, List<Action<BaseEventArgs>>>();

        public static void Subscribe(HookType hook, Action<BaseEventArgs> handler)
        {
            List<Action<BaseEventArgs>> handlers;
            if (!_handlers.TryGetValue(hook, out handlers))
            {
                handlers = new List<Action<BaseEventArgs>>();
                _handlers.Add(hook, handlers);
            }

            if (!handlers.Contains(handler))
                handlers.Add(handler);
        }

        public static void Unsubscribe(HookType hook, Action<BaseEventArgs> handler)
        {
            List<Action<BaseEventArgs>> handlers;
            if (_handlers.TryGetValue(hook, out handlers))
                handlers.Remove(handler);
        }

        /// <summary>
        /// Hands the event to every handler of its hook, in the order they subscribed; a handler that subscribes
        /// while the event is handed on gets it too, one that unsubscribes before its turn does not
        /// </summary>
        public static void Broadcast(BaseEventArgs args)
        {
            List<Action<BaseEventArgs>> handlers;
            if (!_handlers.TryGetValue(args.Type, out handlers))
                return;

            var called = new HashSet<Action<BaseEventArgs>>();
            Action<BaseEventArgs> handler;
            while ((handler = handlers.Find(h => !called.Contains(h))) != null)
            {
                called.Add(handler);
                handler(args);
            }
        }

        public static void Broadcast(HookType hook)
        {
            Broadcast(new HookEventArgs(hook));
        }
    }
}
