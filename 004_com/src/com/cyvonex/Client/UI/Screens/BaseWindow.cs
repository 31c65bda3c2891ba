/*
 * Base class for the UI windows. Awake caches the transform, the starting local position and the
 * first UIPanel found among the children. OnFocused and OnUnfocused set IsDisplayed and then
 * broadcast the new state through EventManager. Hide passes the window's WindowType to the GUI
 * controller. Subclasses supply WindowType and ShowTopMenuBar and may override the Awake, Start,
 * focus and show hooks.
 */
using UnityEngine;
using com.cyvonex.Client.UI;
using com.cyvonex.Client.Events;
using com.cyvonex.Client.Events.EventArgs.UI;
using com.cyvonex.Shared.UI;

namespace com.cyvonex.Client.UI.Screens
{
    public abstract class BaseWindow : MonoBehaviour
    {
        public virtual bool IsPopup
        {
            get
            {
                return false;
            }
        }
        public abstract WindowType WindowType { get; }
        public UIPanel Panel { get; private set; }
        public Transform CachedTransform { get; private set; }
        public bool IsDisplayed { get; private set; }
        public Vector3 InitialPosition { get; set; }
        public abstract bool? ShowTopMenuBar { get; }

        protected virtual void Awake()
        {
            CachedTransform = this.transform;
            InitialPosition = this.transform.localPosition;
            Panel = GetComponentInChildren<UIPanel>();
            if (Panel == null)
            {
                Debug.Log("UIPanel component not found!");
            }
        }
        public virtual void OnFocused()
        {
            // IsDisplayed is set before the broadcast, so the event carries the new state.
            IsDisplayed = true;
            BroadcastAppereanceChange();
        }
        public virtual void OnUnfocused()
        {
            IsDisplayed = false;
            BroadcastAppereanceChange();
        }
        public virtual void Hide()
        {
            // The window does not close itself. The GUI controller looks it up by WindowType, so
            // the value returned by WindowType must be unique to this window.
            GameController.Instance.GUI.Hide(WindowType);
        }
        void BroadcastAppereanceChange()
        {
            EventManager.Broadcast(new WindowAppereanceChangedEventArgs(WindowType, IsDisplayed));
        }
        protected virtual void Start()
        {
        }
        public virtual void OnShowBegin()
        {
        }
        public virtual void OnShowEnd()
        {
        }
    }
}
