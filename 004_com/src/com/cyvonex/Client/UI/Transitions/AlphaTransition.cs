/*
 * Fades a window in and out by tweening the alpha of the first UIPanel under its transform between
 * 1 and 0. Updates ignore time scale, so the fade runs even when time is slowed or stopped. Both
 * tween configs are built once in the constructor and reused. Show snaps the transform to the
 * origin before fading in. Hide fades out, then moves the transform back to the window's
 * InitialPosition before invoking the caller's callback.
 */
using System;
using System.Runtime.InteropServices;
using com.cyvonex.Client.UI.Screens;
using UnityEngine;

namespace com.cyvonex.Client.UI.Transitions
{
    [Serializable]
    public class AlphaTransition : AbstractTransition
    {
        private UIPanel _panel;

        private readonly GoTweenConfig _showPanelConfig;
        private readonly GoTweenConfig _hidePanelConfig;

        /// <summary>
        /// Fade length in seconds, 1 by default. The two-argument constructor replaces it.
        /// </summary>
        private float _duration = 1f;

        public AlphaTransition()
        {
            // Type here still holds its field initializer value, ExpoInOut, because field
            // initializers run before the constructor body.
            _showPanelConfig = new GoTweenConfig().floatProp("alpha", 1f).setEaseType(Type).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate);
            _hidePanelConfig = new GoTweenConfig().floatProp("alpha", 0f).setEaseType(Type).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate);
        }

        public AlphaTransition(float duration, [Optional, DefaultParameterValue(GoEaseType.Linear)] GoEaseType type)
        {
            _duration = duration;
            // Type is assigned before the configs are built so they use the requested ease.
            Type = type;

            _showPanelConfig = new GoTweenConfig().floatProp("alpha", 1f).setEaseType(Type).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate);
            _hidePanelConfig = new GoTweenConfig().floatProp("alpha", 0f).setEaseType(Type).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate);
        }

        public override void Show(Transform t, Action<AbstractGoTween> onComplete)
        {
            var panel = t.GetComponentInChildren<UIPanel>();
            t.localPosition = Vector3.zero;
            // The config is shared, so each Show replaces the handler: the callback from the most
            // recent call is the one that runs.
            _showPanelConfig.onCompleteHandler = onComplete;
            Go.to(panel, _duration, _showPanelConfig);
        }

        public override void Hide(Transform t, Action<AbstractGoTween> onComplete)
        {
            var panel = t.GetComponentInChildren<UIPanel>();
            var window = t.GetComponentInChildren<BaseWindow>();
            var initPos = Vector3.zero;
            if (window != null)
            {
                // Without a BaseWindow under the transform, the window is returned to the origin
                // instead.
                initPos = window.InitialPosition;
            }

            // Wraps the caller's callback so the position is restored first. A null callback is
            // skipped.
            _hidePanelConfig.onComplete(a =>
            {
                t.localPosition = initPos;

                if (onComplete != null)
                {
                    onComplete(a);
                }
            });

            Go.to(panel, _duration, _hidePanelConfig);
        }
    }
}
