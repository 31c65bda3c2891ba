/*
 * Base for window show/hide animations: a subclass tweens a window's transform and calls back when
 * done. Type sets the ease curve.
 */
using System;
using UnityEngine;

namespace com.cyvonex.Client.UI.Transitions
{
    [Serializable]
    public abstract class AbstractTransition
    {
        /// <summary>
        /// The subclasses read this in their constructors, so changing it later does not affect
        /// configs they have already built.
        /// </summary>
        public GoEaseType Type = GoEaseType.ExpoInOut;

        public abstract void Show(Transform t, Action<AbstractGoTween> onComplete = null);
        public abstract void Hide(Transform t, Action<AbstractGoTween> onComplete);
    }
}
