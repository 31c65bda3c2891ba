/*
 * Animates a UI transform in and out with Go tweens. Showing grows it from 0.05 scale to full size
 * while fading its child UIPanel's alpha from 0 to 1; hiding shrinks it back to 0.05 while fading
 * the panel to 0. Both constructors build the four tween configs once, and every call reuses them,
 * setting only the completion handler before the scale tween starts.
 */
using UnityEngine;

namespace com.cyvonex.Client.UI.Transitions
{
    public class ZoomTransition : AbstractTransition
    {
        private UIPanel _panel;

        private readonly GoTweenConfig _showConfig;

        private readonly GoTweenConfig _hideConfig;

        private readonly GoTweenConfig _showPanelConfig;

        private readonly GoTweenConfig _hidePanelConfig;

        private readonly Vector3 _startVector3;
        private readonly Vector3 _finishVector3;
        private readonly float _duration;

        /// <summary>
        /// Defaults: both positions are zero and the scale tween takes 1 second; the easing is
        /// whatever Type the base class holds when the configs are built.
        /// </summary>
        public ZoomTransition()
        {
            _startVector3 = Vector3.zero;
            _finishVector3 = Vector3.zero;

            _duration = 1;

            _showConfig = new GoTweenConfig()
                .scale(Vector3.one)
                .setEaseType(Type);

            _showPanelConfig = new GoTweenConfig()
                .floatProp("alpha", 1)
                .setEaseType(Type);

            _hideConfig = new GoTweenConfig()
                .scale(new Vector3(.05f, .05f, .05f))
                .setEaseType(Type);

            _hidePanelConfig = new GoTweenConfig()
                .floatProp("alpha", 0)
                .setEaseType(Type);
        }

        /// <summary>
        /// Type is set before the configs are built so they pick up the given easing, which
        /// defaults to ExpoInOut.
        /// </summary>
        public ZoomTransition(Vector3 start, Vector3 finish, float duration, GoEaseType type = GoEaseType.ExpoInOut)
        {
            _startVector3 = start;
            _finishVector3 = finish;
            _duration = duration;

            Type = type;

            _showConfig = new GoTweenConfig()
                .scale(Vector3.one)
                .setEaseType(Type);

            _showPanelConfig = new GoTweenConfig()
                .floatProp("alpha", 1)
                .setEaseType(Type);

            _hideConfig = new GoTweenConfig()
                .scale(new Vector3(.05f, .05f, .05f))
                .setEaseType(Type);

            _hidePanelConfig = new GoTweenConfig()
                .floatProp("alpha", 0)
                .setEaseType(Type);
        }

        public override void Show(Transform t, System.Action<AbstractGoTween> onComplete)
        {
            var panel = t.GetComponentInChildren<UIPanel>();
            if (panel != null)
            {
                panel.alpha = 0;
            }

            t.localPosition = _startVector3;
            // Starts at the same 0.05 scale that Hide shrinks to, so showing and hiding mirror
            // each other.
            t.localScale = new Vector3(.05f, .05f, .05f);

            // The handler belongs to the scale tween, not the 1.2-second fade; with a duration of
            // 0.3, completion fires while the panel is still fading in.
            _showConfig.onCompleteHandler = onComplete;
            Go.to(t, _duration, _showConfig);

            // The panel fade always takes 1.2 seconds, whatever _duration is.
            Go.to(panel, 1.2f, _showPanelConfig);
        }

        public override void Hide(Transform t, System.Action<AbstractGoTween> onComplete)
        {
            var panel = t.GetComponentInChildren<UIPanel>();
            // Hide jumps straight to the finish position; only scale and alpha are tweened.
            t.localPosition = _finishVector3;

            _hideConfig.onCompleteHandler = onComplete;
            Go.to(t, _duration, _hideConfig);

            Go.to(panel, 1.2f, _hidePanelConfig);
        }
    }
}
