/*
 * Runs a single tutorial step. Initialize looks the step up by id, and StartStep takes the shared
 * info windows, pointer and area hint from the parent TutorialsController. StartStep then starts
 * at most one wait mode, checking area click, object click, key and event hook in that order. Each
 * wait coroutine waits until the needed window or object is present, shows the info window and
 * polls input every frame before calling CompleteStep. CompleteStep hides the UI, invokes the
 * callback, broadcasts completion and reports to LobbyAPI. StopStep tears down the same way but
 * reports nothing.
 */
using com.cyvonex.Client.Events;
using com.cyvonex.Shared.DTO.Tutorial;
using com.cyvonex.Shared.Utilities;
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;
using com.cyvonex.Client.ServerAPI;
using System.Collections.Generic;
using com.cyvonex.Client.Events.EventArgs;
using com.cyvonex.Client.Events.EventArgs.Tutorial;
using com.cyvonex.Client.Components;
using com.cyvonex.Shared;
using com.cyvonex.Client;
using com.cyvonex.Shared.DTO;

namespace com.cyvonex.Client.Components.Tutorial
{
    /// <summary>
    /// This component manages a controller for a step for a tutorial
    /// </summary>
    public class TutorialStepController : MonoBehaviour
    {
        /// <summary>
        /// The step information
        /// </summary>
        public TutorialStepDTO Step { get; private set; }

        /// <summary>
        /// Set by Initialize; Step is looked up among its Steps.
        /// </summary>
        public TutorialDTO Tutorial { get; private set; }

        /// <summary>
        /// Callback method to execute when the step has been completed
        /// </summary>
        private Action<string> _onStepCompleted;

        /// <summary>
        /// Information window that can popup during this step
        /// </summary>
        private TutorialInfoWindowController _infoWindow;

        /// <summary>
        /// Pointer to an object that can be moved to highlight during a step
        /// </summary>
        private GameObject _pointer;

        /// <summary>
        /// Sprite placed over the centre of the click area when a step shows a hint image; taken
        /// from the parent controller in StartStep.
        /// </summary>
        private UISprite _areaHint;

        /// <summary>
        /// Helper variables to control pointer movement
        /// </summary>
        private Vector3 _pointerDisplacementStart = Vector3.zero, _pointerDisplacementEnd = Vector3.zero;
        /// <summary>
        /// The offset is the gap added beyond the object's half size, and the tween distance is how
        /// far the pointer then bobs outward. For example, with BottomCenter and a half height of
        /// 10, the pointer starts at y = -60 and moves to y = -75.
        /// </summary>
        private float _pointerOffset = 50.0f, _pointerTweenDistance = 15.0f;
        private GoTweenConfig _tweenConfig = new GoTweenConfig();
        private GoTween _pointerTween;

        /// <summary>
        /// The handles are kept so StopStep can stop whichever wait coroutine StartStep launched;
        /// only one of them is set for a given step.
        /// </summary>
        private Coroutine _waitForAreaCoroutine;
        private Coroutine _waitForObjectClickCoroutine;
        private Coroutine _waitForKeyCoroutine;

        /// <summary>
        /// Comma-split key names, filled on the first WaitForKey run and reused afterwards.
        /// </summary>
        private string[] _tmpWaitForKeys;


        /// <summary>
        /// Step stays null if no step in the tutorial has stepId. The callback receives the step id
        /// when the step completes.
        /// </summary>
        public void Initialize(TutorialDTO tutorial, string stepId, Action<string> onStepCompleted = null)
        {
            this.Tutorial = tutorial;
            this.Step = Tutorial.Steps.FirstOrDefault((x) => x.Id == stepId);
            _onStepCompleted = onStepCompleted;
        }

        /// <summary>
        /// Must run after Initialize. The wait flags are tested in a fixed order, so a step with
        /// several flags set uses only the first. The started broadcast and the server call happen
        /// even when no wait mode matches.
        /// </summary>
        public void StartStep()
        {
            //Cache objects                  
            TutorialsController controller = base.GetComponentInParent<TutorialsController>();
            TutorialInfoWindowController topInfo = controller.TopInfoWindow;
            TutorialInfoWindowController bottomInfo = controller.BottomInfoWindow;
            _pointer = controller.Pointer;
            _areaHint = controller.AreaHint;

            // For any alignment other than Bottom or Top, _infoWindow keeps whatever value it
            // already had.
            switch (Step.MessagePosition)
            {
                case Shared.Types.Tutorial.MessageAlignment.Bottom:
                    _infoWindow = bottomInfo;
                    break;
                case Shared.Types.Tutorial.MessageAlignment.Top:
                    _infoWindow = topInfo;
                    break;
            }


            if (Step.WaitForAreaClick) //for a area click, we need to wait for the next window render, so wait a while
            {
                _waitForAreaCoroutine = StartCoroutine(WaitForAreaClick());
            }
            else if(Step.WaitForObjectClick)
            {
                _waitForObjectClickCoroutine = StartCoroutine(WaitForObjectClick());
            }
            else if(Step.WaitForKey)
            {
                _waitForKeyCoroutine = StartCoroutine(WaitForKey());
            }
            else if (Step.WaitForHook)
            {
                // Hook steps complete through TriggerPulled when the EndHook event is broadcast.
                EventManager.Subscribe(Step.EndHook, TriggerPulled);
            }

            EventManager.Broadcast(new TutorialStepStartedEventArgs(this.Tutorial, this.Step.Id));
            LobbyAPI.Instance.StartTutorialStep(this.Tutorial.Id, this.Step.Id);
        }

        /// <summary>
        /// Reached from the end of each wait coroutine or from TriggerPulled. The callback runs
        /// before the completion broadcast, and the hook is unsubscribed only for hook steps, so it
        /// fires once per completion.
        /// </summary>
        private void CompleteStep()
        {
            //Step completion
            DisableInfoWindow();
            DisablePointer();

            if(_onStepCompleted != null)
            {
                _onStepCompleted(Step.Id);
            }
            EventManager.Broadcast(new TutorialStepCompletedEventArgs(this.Tutorial, this.Step.Id));

            if(this.Step.WaitForHook)
            {
                EventManager.Unsubscribe(Step.EndHook, TriggerPulled);
            }

            LobbyAPI.Instance.CompleteTutorialStep(this.Tutorial.Id, Step.Id);
        }

        /// <summary>
        /// Cancels the step without reporting completion. It tests the flags in the same order as
        /// StartStep, so it stops the coroutine that was actually started.
        /// </summary>
        public void StopStep()
        {
            DisableInfoWindow();
            DisablePointer();
            DisableAreaHint();

            if(Step.WaitForHook)
            {
                EventManager.Unsubscribe(Step.EndHook, TriggerPulled);
            }
            else if (Step.WaitForAreaClick)
            {
                StopCoroutine(_waitForAreaCoroutine);
            }
            else if(Step.WaitForObjectClick)
            {
                StopCoroutine(_waitForObjectClickCoroutine);
            }
            else if(Step.WaitForKey)
            {
                StopCoroutine(_waitForKeyCoroutine);
            }


        }

        /// <summary>
        /// Copies the caption and message from the step, activates the window, then fades its
        /// UIPanel alpha to 1 over 0.3 seconds.
        /// </summary>
        private void EnableInfoWindow()
        {
            this._infoWindow.Title = this.Step.Caption;
            this._infoWindow.Message = this.Step.Message;
            this._infoWindow.gameObject.SetActive(true);
            
            Go.to(_infoWindow.GetComponent<UIPanel>(), 0.3f, new GoTweenConfig().floatProp("alpha", 1.0f));
        }

        private void DisableInfoWindow()
        {
            // The window is deactivated only when the fade-out tween finishes, so it stays visible
            // while fading.
            Go.to(_infoWindow.GetComponent<UIPanel>(), 0.3f, new GoTweenConfig().floatProp("alpha", 0.0f).onComplete(x =>
            {
                _infoWindow.gameObject.SetActive(false); 
            }));
        }

        private void EnableAreaHint()
        {
            _areaHint.gameObject.SetActive(true);
        }

        private void DisableAreaHint()
        {
            _areaHint.gameObject.SetActive(false);
        }

        /// <summary>
        /// PingPong with -1 iterations bounces the pointer endlessly between its current local
        /// position and _pointerDisplacementEnd every 0.2 seconds. WaitForObjectClick places the
        /// pointer at the start displacement before calling this.
        /// </summary>
        private void EnablePointer()
        {
            //Start the tween
            _tweenConfig.loopType = GoLoopType.PingPong;
            _tweenConfig.localPosition(_pointerDisplacementEnd);
            _tweenConfig.setIterations(-1);

            _pointerTween = Go.to(_pointer.transform, 0.2f, _tweenConfig);
            _pointer.SetActive(true);
        }

        /// <summary>
        /// Hides the pointer and destroys any running tween, so a later EnablePointer starts a new
        /// tween instead of stacking on an old one.
        /// </summary>
        private void DisablePointer()
        {
            _pointer.SetActive(false);

            if (_pointerTween != null)
            {
                _pointerTween.destroy();
            }
        }

        /// <summary>
        /// Waits one second, then waits until the GUI's current window has the step's WindowType.
        /// It then shows the info window and checks every frame whether any of the listed keys went
        /// down.
        /// </summary>
        IEnumerator WaitForKey()
        {
            yield return new WaitForSeconds(1.0f);

            //Parse the key names
            if(_tmpWaitForKeys == null)
            {
                _tmpWaitForKeys = Step.KeyName.Split(',');
            }

            //Ensure window
            while (GameController.Instance.GUI == null || GameController.Instance.GUI.CurrentWindow == null || GameController.Instance.GUI.CurrentWindow.WindowType != Step.WindowType)
            {
                yield return new WaitForEndOfFrame();
            }

            EnableInfoWindow();

            //Wait for the key
            bool keyPressed = false;
            while (!keyPressed)
            {
                for(int i = 0; i < _tmpWaitForKeys.Length; i++)
                {
                    // Each name is parsed into KeyCode on every frame. With KeyName
                    // "Space,Return", pressing either key completes the step.
                    if (Input.GetKeyDown((KeyCode)System.Enum.Parse(typeof(KeyCode), _tmpWaitForKeys[i])))
                    {
                        keyPressed = true;
                        break;
                    }
                }
                yield return null;
            }
            CompleteStep();
        }

        /// <summary>
        /// Waits until the step's window is current and shows the info window. It then waits for
        /// the left mouse button to be held inside the click area and completes the step.
        /// </summary>
        IEnumerator WaitForAreaClick()
        {            
            //Ensure window
            while(true)
            {
                if(GameController.Instance.GUI != null && GameController.Instance.GUI.CurrentWindow != null && GameController.Instance.GUI.CurrentWindow.WindowType == Step.WindowType)
                {
                    break;
                }
                else
                {
                    yield return new WaitForEndOfFrame();
                }
            }

            EnableInfoWindow();

            //Check if the area is relative to the screen
            Rectangle realArea = Step.ClickArea;
            if(Step.RelativeToScreen)
            {
                realArea = new Rectangle(Step.ClickArea.X * Screen.width, Step.ClickArea.Y * Screen.height, 
                    Step.ClickArea.W * Screen.width, 
                    Step.ClickArea.H * Screen.height);
            }

            //Enable area hint
            if (Step.ShowHintImage)
            {
                _areaHint.spriteName = Step.HintSpriteName;
                _areaHint.MakePixelPerfect();
                // The area centre is converted from screen to world space with the second camera
                // in Camera.allCameras, so the hint sits over the clickable area.
                _areaHint.transform.position = Camera.allCameras[1].ScreenToWorldPoint(new Vector2(realArea.Center.X, realArea.Center.Y));
                EnableAreaHint();
            }

            //Wait for mouse click inside popup window rectangle
            while (true)
            {
                if (Input.GetMouseButton(0))
                {
                    Vector3 currentMousePosition = Input.mousePosition;
                    // An all-zero rectangle is never treated as a hit, so such a step does not
                    // complete by clicking. Input.mousePosition is in pixels, which matches the
                    // converted area.
                    if (realArea != new Rectangle(0, 0, 0, 0) &&
                        realArea.Contains(currentMousePosition.x, currentMousePosition.y)
                        )
                    {
                        if(Step.ShowHintImage)
                        {
                            DisableAreaHint();
                        }
                        break;
                    }
                }
                yield return null;
            }
            //Complete step
            CompleteStep();
        }

        /// <summary>
        /// ClickObjectName is either "name" or "name/index". For example, "Panel/2" finds Panel and
        /// targets its third child. The search is retried every frame until a target is found.
        /// </summary>
        IEnumerator WaitForObjectClick()
        {
            Camera[] cameras = Camera.allCameras;
            GameObject parentObj = null;
            var objTokens = Step.ClickObjectName.Split('/');
            string goName = objTokens[0];
            int childIndex = (objTokens.Length > 1) ? Convert.ToInt32(objTokens[1]) : -1;

            do
            {
                parentObj = GameObject.Find(goName);
                if (parentObj == null)
                {
                    yield return new WaitForEndOfFrame();
                    continue;
                }

                // An index within range picks that child. An index out of range picks the only
                // child when there is exactly one. With no children the target is cleared and the
                // search retries. With several children and an index out of range, the parent
                // itself is kept.
                if (childIndex > -1 && parentObj.transform.childCount > childIndex)
                {
                    parentObj = parentObj.transform.GetChild(childIndex).gameObject;
                }
                else if (childIndex > -1 && parentObj.transform.childCount == 1)
                {
                    parentObj = parentObj.transform.GetChild(0).gameObject;
                }
                else if (childIndex > -1 && parentObj.transform.childCount == 0)
                {
                    parentObj = null;
                }

                if (parentObj == null)
                {
                    yield return new WaitForEndOfFrame();
                }
            }
            while (parentObj == null);


            //Ensure it is on camera
            Vector3 viewportPoint = Vector3.zero;

            // Waits until the object's position lies inside the [0,1] viewport of the chosen
            // camera. With the main camera it must also be in front of the camera (z > 0).
            while (true)
            {
                if (Step.HitWithUICamera)
                {
                    viewportPoint = Camera.allCameras[1].WorldToViewportPoint(parentObj.transform.position);
                }
                else
                    viewportPoint = Camera.main.WorldToViewportPoint(parentObj.transform.position);

                if (viewportPoint.x >= 0f && viewportPoint.x <= 1.0f && viewportPoint.y >= 0f && viewportPoint.y <= 1.0f && (Step.HitWithUICamera || viewportPoint.z > 0f))
                {
                    break;
                }
                yield return new WaitForEndOfFrame();
            }

            yield return new WaitForSeconds(0.5f);

            EnableInfoWindow();

            //Calculate displacement
            Vector3 objectHalfSize = Vector3.zero;
            BoxCollider bc = parentObj.GetComponent<BoxCollider>();
            if (bc != null)
            {
                objectHalfSize = bc.size / 2.0f;
            }
            else
            {
                SphereCollider sc = parentObj.GetComponent<SphereCollider>();
                if (sc != null)
                {
                    objectHalfSize = new Vector3(sc.radius, sc.radius, sc.radius);
                }
            }

            _pointerDisplacementStart = Vector3.zero;
            _pointerDisplacementEnd = Vector3.zero;
            // With BottomRight and a half size of (20,10), the pointer starts at (-70,-60) and
            // bobs to (-85,-75). Directions not listed leave both displacements at zero.
            switch (this.Step.AlignmentWithObject)
            {
                case Shared.Types.Tutorial.PointerDirection.BottomCenter:
                    _pointerDisplacementStart = new Vector3(0.0f, -_pointerOffset - objectHalfSize.y, 0.0f);
                    _pointerDisplacementEnd = new Vector3(0, _pointerDisplacementStart.y - _pointerTweenDistance, 0);
                    break;
                case Shared.Types.Tutorial.PointerDirection.BottomRight:
                    _pointerDisplacementStart = new Vector3(-_pointerOffset - objectHalfSize.x, -_pointerOffset - objectHalfSize.y, 0.0f);
                    _pointerDisplacementEnd = new Vector3(_pointerDisplacementStart.x - _pointerTweenDistance, _pointerDisplacementStart.y - _pointerTweenDistance, 0);
                    break;
                case Shared.Types.Tutorial.PointerDirection.BottomLeft:
                    _pointerDisplacementStart = new Vector3(_pointerOffset + objectHalfSize.x, -_pointerOffset - objectHalfSize.y, 0.0f);
                    _pointerDisplacementEnd = new Vector3(_pointerDisplacementStart.x + _pointerTweenDistance, _pointerDisplacementStart.y - _pointerTweenDistance, 0);
                    break;
                case Shared.Types.Tutorial.PointerDirection.MiddleRight:
                    _pointerDisplacementStart = new Vector3(-_pointerOffset - objectHalfSize.x, 0.0f, 0.0f);
                    _pointerDisplacementEnd = new Vector3(_pointerDisplacementStart.x - _pointerTweenDistance, 0.0f, 0);
                    break;
                case Shared.Types.Tutorial.PointerDirection.MiddleLeft:
                    _pointerDisplacementStart = new Vector3(_pointerOffset + objectHalfSize.x, 0.0f, 0.0f);
                    _pointerDisplacementEnd = new Vector3(_pointerDisplacementStart.x + _pointerTweenDistance, 0.0f, 0.0f);
                    break;
                case Shared.Types.Tutorial.PointerDirection.TopCenter:
                    _pointerDisplacementStart = new Vector3(0.0f, _pointerOffset + objectHalfSize.y, 0.0f);
                    _pointerDisplacementEnd = new Vector3(0, _pointerDisplacementStart.y + _pointerTweenDistance, 0);
                    break;
                case Shared.Types.Tutorial.PointerDirection.TopRight:
                    _pointerDisplacementStart = new Vector3(-_pointerOffset - objectHalfSize.x, _pointerOffset + objectHalfSize.y, 0.0f);
                    _pointerDisplacementEnd = new Vector3(_pointerDisplacementStart.x - _pointerTweenDistance, _pointerDisplacementStart.y + _pointerTweenDistance, 0);
                    break;
                case Shared.Types.Tutorial.PointerDirection.TopLeft:
                    _pointerDisplacementStart = new Vector3(_pointerOffset + objectHalfSize.x, _pointerOffset + objectHalfSize.y, 0.0f);
                    _pointerDisplacementEnd = new Vector3(_pointerDisplacementStart.x + _pointerTweenDistance, _pointerDisplacementStart.y + _pointerTweenDistance, 0);
                    break;
            }

            //Start pointer
            this.DisablePointer();

            // Parenting makes the displacements local to the target, so the pointer follows the
            // object. The z rotation uses the numeric value of AlignmentWithObject as degrees.
            _pointer.transform.parent = parentObj.transform;
            _pointer.transform.localPosition = _pointerDisplacementStart;
            _pointer.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, (float)this.Step.AlignmentWithObject));

            this.EnablePointer();

            //Wait for object click or return
            while (true)
            {
                // While the button is held, every collider along the ray from the main or second
                // camera is checked. Only a hit on the target's own collider completes the step,
                // not a hit on one of its children.
                if(Input.GetMouseButton(0))
                {
                    //Check hit
                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    if (Step.HitWithUICamera)
                        ray = cameras[1].ScreenPointToRay(Input.mousePosition);

                    RaycastHit[] hits = Physics.RaycastAll(ray);
                    bool hit = false;
                    foreach (RaycastHit rayHit in hits)
                    {
                        if (rayHit.collider.gameObject == parentObj)
                        {
                            hit = true;
                            break;
                        }
                    }
                    if(hit)
                    {
                        break;
                    }         
                }
                yield return new WaitForEndOfFrame();
            }
            CompleteStep();
        }
 
        
        /// <summary>
        /// Hook handler. Without property matching, any EndHook event completes the step. With
        /// matching, it reads the public property named by PropertyName through reflection and
        /// compares its ToString with PropertyValue, so a value of 3 matches "3".
        /// </summary>
        void TriggerPulled(BaseEventArgs args)
        {
            if (!Step.MatchPropertyOfEvent)
            {
                CompleteStep();
            }
            else //We need to see if the property matches
            {
                PropertyInfo info = args.GetType().GetProperty(Step.PropertyName);
                object value = info.GetValue(args, null);
                if(value.ToString() == Step.PropertyValue)
                {
                    CompleteStep();
                }
            }
        }
    }
}
