/*
 * Runs a tutorial's steps one at a time. Each step reports completion through a callback that
 * starts the next step or, after the last one, broadcasts completion and reports it to the server.
 * An unstarted tutorial waits for its start trigger event, which can be filtered by a value read
 * from the event arguments. A started tutorial that was not skipped resumes at its current step.
 */
using com.cyvonex.Client.Events;
using com.cyvonex.Client.ServerAPI;
using com.cyvonex.Shared.DTO.Tutorial;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace com.cyvonex.Client.Components.Tutorial
{
    public class TutorialController : MonoBehaviour
    {
        private TutorialDTO _tutorial;
        private List<TutorialStepController> _steps;
        private TutorialStepController _currentStep;

        public void Initialize(TutorialDTO tutorial)
        {
            // The list is created even for a completed tutorial, so later code sees an empty list
            // instead of null.
            _steps = new List<TutorialStepController>();
            _tutorial = tutorial;

            if (_tutorial.IsCompleted)
                return;

            foreach (var step in _tutorial.Steps)
            {
                var tutStep = new GameObject().AddComponent<TutorialStepController>();
                tutStep.transform.parent = transform;
                tutStep.Initialize(_tutorial,step.Id, OnStepCompleted);
                _steps.Add(tutStep);
            }

            if (!_tutorial.IsStarted)
            {
                EventManager.Subscribe(_tutorial.StartTrigger, HookTriggered);
            }
            else if (!_tutorial.IsSkipped)
            {
                // Resumes at the first step whose Step.IsCurrent is set; if no step has it,
                // nothing runs.
                _currentStep = _steps.FirstOrDefault(x => x.Step.IsCurrent);
                if (_currentStep != null)
                    _currentStep.StartStep();
            }
        }

        void OnStepCompleted(string completedStepId)
        {
            // With three steps, completing the second (i = 1) starts the third, and completing the
            // third (i = 2) completes the tutorial.
            for (int i = 0; i < _steps.Count; i++)
            {
                if (_steps[i].Step.Id == completedStepId)
                {
                    if (i < _steps.Count - 1)
                    {
                        _currentStep = _steps[i + 1];
                        _currentStep.StartStep();
                        break;
                    }
                    else
                    {
                        TutorialCompleted();
                    }
                }
            }

        }

        private void HookTriggered(Client.Events.BaseEventArgs args)
        {
            if (_tutorial.MatchPropertyOfTrigger)
            {
                // PropertyName is a dotted path that reflection walks from the event arguments.
                // For "A.B" it reads args.A and then its B. The final value's ToString() must
                // equal PropertyValue exactly.
                var props = _tutorial.PropertyName.Split('.');
                if (props != null && props.Length > 0)
                {
                    var val = args.GetType().GetProperty(props[0]).GetValue(args, null);
                    if (props.Length > 1)
                    {
                        for (int i = 1; i < props.Length; i++)
                        {
                            val = val.GetType().GetProperty(props[i]).GetValue(val, null);
                        }
                    }
                    if (val.ToString() == _tutorial.PropertyValue)
                        TutorialStarted();
                }
            }
            else TutorialStarted();
        }

        private void TutorialStarted()
        {
            _tutorial.IsStarted = true;
            // Unsubscribing here means later trigger events cannot start the tutorial a second
            // time.
            EventManager.Unsubscribe(_tutorial.StartTrigger, HookTriggered);
            EventManager.Broadcast(new Events.EventArgs.Tutorial.TutorialStartedEventArgs(_tutorial));
            if (_steps != null && _steps.Count > 0)
            {
                _currentStep = _steps[0];
                _currentStep.StartStep();
            }
            LobbyAPI.Instance.StartTutorial(_tutorial.Id);
        }

        private void TutorialCompleted()
        {
            EventManager.Broadcast(new Events.EventArgs.Tutorial.TutorialCompletedEventArgs(_tutorial));
            LobbyAPI.Instance.CompleteTutorial(_tutorial.Id);
        }

        public void SkipTutorial()
        {
            // Before start, skipping only drops the trigger subscription. After start, it stops
            // the running step without reporting completion.
            if(!_tutorial.IsStarted)
                EventManager.Unsubscribe(_tutorial.StartTrigger, HookTriggered);
            if (_currentStep != null)
                _currentStep.StopStep();
        }
    }
}
