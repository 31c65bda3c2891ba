/*
 * Creates one TutorialController child object for each tutorial in the loaded session data. It
 * also holds the info windows, pointer and area hint that step controllers fetch from their
 * parent. SkipAllTutorials notifies the server, skips every controller, then broadcasts that the
 * tutorials were skipped.
 */
using com.cyvonex.Shared.Utilities;
using System.Collections.Generic;
using UnityEngine;
using com.cyvonex.Client.ServerAPI;
using com.cyvonex.Client.Events.EventArgs;
using com.cyvonex.Shared.DTO.Tutorial;
using com.cyvonex.Client.Events;
using com.cyvonex.Client.Components;
using com.cyvonex.Client.Events.EventArgs.Tutorial;
using com.cyvonex.Shared;

namespace com.cyvonex.Client.Components.Tutorial
{
    public class TutorialsController : MonoBehaviour
    {
        private List<TutorialController> _tutorialControllers;

        public TutorialInfoWindowController TopInfoWindow;
        public TutorialInfoWindowController BottomInfoWindow;

        public GameObject Pointer;
        public UISprite AreaHint;

        /// <summary>
        /// Each call replaces the controller list. Children are named "Tutorial [name]" under this
        /// object.
        /// </summary>
        public void ProcessSessionDataLoaded(SessionLoadedEventArgs args)
        {
            //Add controller for each session tutorial
            _tutorialControllers = new List<TutorialController>();
            foreach (var tut in args.SessionData.TutorialsSession)
            {
                var controller = new GameObject().AddComponent<TutorialController>();
                controller.transform.parent = base.transform; //Add as child of the base game object
                controller.name = "Tutorial [" + tut.Name + "]";
                controller.Initialize(tut);

                _tutorialControllers.Add(controller);
            }
        }

        /// <summary>
        /// Expects ProcessSessionDataLoaded to have run so that the controller list exists.
        /// </summary>
        public void SkipAllTutorials()
        {
            LobbyAPI.Instance.SkipTutorials();

            foreach(var controller in _tutorialControllers)
            {
                controller.SkipTutorial();
            }

            EventManager.Broadcast(new TutorialsSkippedEventArgs());
        }
    }
}
