/*
 * Slides a window across the screen. Show places the transform at the start vector and tweens it
 * to the finish vector. Hide places it at the finish and tweens it to the start vector mirrored
 * through the origin, so it leaves on the opposite side from where it entered. The parameterless
 * constructor uses start (−1500,0,0), finish at the origin and one second.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

namespace com.cyvonex.Client.UI.Transitions
{
	public class SlideTransition : AbstractTransition
	{
		private readonly GoTweenConfig _showConfig;
		private readonly GoTweenConfig _hideConfig;
		private readonly Vector3 _startVector3;
		private readonly Vector3 _finishVector3;
		private readonly float _duration;

		public SlideTransition()
		{
			_startVector3 = new Vector3(-1500,0,0);
			_finishVector3 = Vector3.zero;
			_duration = 1;
			_showConfig = new GoTweenConfig().localPosition(_finishVector3).setEaseType(Type);
			// The hide target is the start vector negated: (−1500,0,0) becomes (1500,0,0).
			_hideConfig = new GoTweenConfig().localPosition(_startVector3*-1f).setEaseType(Type);
		}

		public SlideTransition(Vector3 start, Vector3 finish, float duration, [Optional, DefaultParameterValue(GoEaseType.ExpoInOut)] GoEaseType type)
		{
      _startVector3 = start;
			_finishVector3 = finish;
			_duration = duration;
      // Set before the configs are built so the given ease is used.
      Type = type;
			_showConfig = new GoTweenConfig().localPosition(_finishVector3).setEaseType(Type);
			_hideConfig = new GoTweenConfig().localPosition(_startVector3*-1f).setEaseType(Type);
		}

		public override void Show(Transform t, Action<AbstractGoTween> onComplete)
		{
			t.localPosition = _startVector3;
			// The config is shared between calls, so only the latest Show's callback is attached.
			_showConfig.onCompleteHandler = onComplete;
			Go.to(t,_duration,_showConfig);
		}

		public override void Hide(Transform t, Action<AbstractGoTween> onComplete)
		{
			t.localPosition = _finishVector3;
			// Hide likewise replaces the callback on the shared hide config.
			_hideConfig.onCompleteHandler = onComplete;
			Go.to(t,_duration,_hideConfig);
		}
	}
}
