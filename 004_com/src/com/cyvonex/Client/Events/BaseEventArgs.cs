/*
 * Base payload for client events. Each subclass fixes its HookType in its constructor, and Type
 * can't change afterward.
 */
using com.cyvonex.Shared.Events;
using System;

namespace com.cyvonex.Client.Events
{
    public abstract class BaseEventArgs : System.EventArgs
    {
        protected BaseEventArgs(HookType type)
        {
            Type = type;
        }

        public HookType Type { get; private set; }
    }
}
