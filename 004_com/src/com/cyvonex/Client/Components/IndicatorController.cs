/*
 * Keeps an off-screen marker pointing toward a tracked character. Each frame the target is
 * projected into viewport and screen space. While it is outside the view, the indicator panel is
 * shown at the clamped screen edge and can be rotated toward the target. Initialize must run first
 * to set the target, camera and panel. Reset hides the panel and despawns this GameObject to the
 * UI pool, and it runs on its own once the target is null or dead.
 */
using com.cyvonex.Client.Pooling;
using UnityEngine;

namespace com.cyvonex.Client.Components
{
    public class IndicatorController : MonoBehaviour
    {
        public BaseCharacterController Target;
        private Camera _gameCamera;


        private Transform _indicator;
        private Vector3 _viewportPosClamped,_position,_targetViewportPos,_targetScreenPos;
        private float HalfScreenWidth, HalfScreenHeight;
        private bool _isVisible;
        protected UIPanel IndicatorPanel;
        /// <summary>
        /// Gates all per-frame work. Only Initialize sets it to true and only Reset clears it.
        /// </summary>
        protected bool DisplayIndicator;
        public bool Rotate = true;


        public virtual void Initialize(BaseCharacterController target)
        {
            Target = target;
            _gameCamera = GameController.Instance.GameCamera;
            _indicator = gameObject.transform;
            IndicatorPanel = _indicator.GetComponent<UIPanel>();
            DisplayIndicator = true;
        }

        /// <summary>
        /// The guard makes a repeat call, or a call before Initialize, do nothing, because
        /// _indicator is nulled after the despawn.
        /// </summary>
        public void Reset()
        {
            if(IndicatorPanel != null && _indicator != null)
            {
                DisplayIndicator = false;
                IndicatorPanel.enabled = false;
                PoolController.Instance.Pools[PoolType.UI].Despawn(_indicator.gameObject);
                _indicator = null;
            }
        }

        private void Update()
        {
            CalculateIndicatorPosition();
        }

        private void CalculateIndicatorPosition()
        {
            // While there is no player, nothing changes and the marker keeps its last state.
            if (!DisplayIndicator || GameController.Instance.Player == null )return;

            if (Target == null || Target.IsDied)
            {
                Reset();
                return;
            }

            _targetViewportPos = _gameCamera.WorldToViewportPoint(Target.transform.position);
            _targetScreenPos = _gameCamera.WorldToScreenPoint(Target.transform.position);
            // The target counts as visible only when it is in front of the camera and strictly
            // inside the 0..1 viewport. A target exactly on an edge counts as off-screen.
            _isVisible = _targetViewportPos.z > 0 && _targetViewportPos.x > 0 && _targetViewportPos.x < 1 &&
                    _targetViewportPos.y > 0 && _targetViewportPos.y < 1;

            // Negating the whole vector makes z positive and flips the signs of x and y. For
            // example, (0.3, 0.6, -5) becomes (-0.3, -0.6, 5), which later clamps to the
            // bottom-left corner.
            if (_targetViewportPos.z < 0)
            {
                _targetViewportPos *= -1;
            }

            if (_targetScreenPos.z < 0)
            {
                _targetScreenPos *= -1;
            }

            if (!_isVisible)
            {
                if (!IndicatorPanel.enabled)
                {
                    IndicatorPanel.enabled = true;
                }

                HalfScreenWidth = Screen.width/2f;
                HalfScreenHeight = Screen.height/2f;
                // Clamping pins an off-screen point onto the screen border.
                _viewportPosClamped = new Vector3(Mathf.Clamp(_targetViewportPos.x, 0f, 1), Mathf.Clamp(_targetViewportPos.y, 0f, 1), 0);

                // Converts the clamped point to centre-origin pixels, then to NGUI local units. On
                // a 1920x1080 screen, x clamped to 1 and y of 0.5 give (960, 0) before the
                // pixel-size scaling.
                _position = new Vector3((_viewportPosClamped.x * Screen.width - HalfScreenWidth) * UIRoot.GetPixelSizeAdjustment(_indicator.gameObject),
                    (_viewportPosClamped.y * Screen.height - HalfScreenHeight) *UIRoot.GetPixelSizeAdjustment(_indicator.gameObject), 0);
                if (_indicator != null)
                {
                    _indicator.localPosition = _position;
                    // Returning here skips only the rotation, because the position is already
                    // applied.
                    if (!Rotate)return;
                    _indicator.localRotation = Quaternion.Euler(0, 0, GetIndicatorAngle(_targetScreenPos));
                }
            }
            else
            {
                if (IndicatorPanel.enabled)
                {
                    IndicatorPanel.enabled = false;
                }
            }
        }

        /// <summary>
        /// Picks one of eight fixed angles from where the screen point lies around the screen
        /// rectangle. Left of the screen gives -135, -90 or -45 for above, level with or below it.
        /// Within the screen's width gives 180 above and 0 below, and right of it gives 135, 90 or
        /// 45. For example, x = -50, y = 500 on a 1080-high screen gives -90. Points inside the
        /// screen and boundary values such as x exactly 0 keep the default 0.
        /// </summary>
        private float GetIndicatorAngle(Vector3 target)
        {
            float value = 0;

            if (target.x < 0)
            {
                if (target.y > Screen.height)
                {
                    value = -135;
                }
                else if (target.y < Screen.height && target.y > 0)
                {
                    value = -90;
                }
                else if (target.y < 0)
                {
                    value = -45;
                }
            }
            else if (target.x > 0 && target.x < Screen.width)
            {
                if (target.y > Screen.height)
                {
                    value = 180;
                }
                else if (target.y < 0)
                {
                    value = 0;
                }
            }
            else if (target.x > 0)
            {
                if (target.y > Screen.height)
                {
                    value = 135;
                }
                else if (target.y < Screen.height && target.y > 0)
                {
                    value = 90;
                }
                else if (target.y < 0)
                {
                    value = 45;
                }
            }
            return value;
        }
    }
}
