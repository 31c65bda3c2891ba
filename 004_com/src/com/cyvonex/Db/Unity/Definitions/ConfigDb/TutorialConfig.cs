/*
 * Stores one tutorial as an asset keyed by Id and copies it to and from the Tutorial entity: its
 * priority, the hook that starts it, an optional property match and its list of steps.
 */
using System;
using System.Collections.Generic;
using com.cyvonex.Core.Entities.Tutorials;
using com.cyvonex.Shared.DbManagement;
using com.cyvonex.Shared.Events;
using UnityEngine;
namespace com.cyvonex.Db.Unity.Definitions.ConfigDb
{
    [Serializable]
    public class TutorialConfig : ScriptableObject, IDbObject
    {
        public string Id;
        public string Name;
        public int Priority;
        public HookType StartTrigger;
        /// <summary>
        /// Stored and copied together with PropertyName and PropertyValue; no code in this class
        /// reads them.
        /// </summary>
        public bool MatchPropertyOfTrigger;
        public string PropertyName;
        public string PropertyValue;
        /// <summary>
        /// Both conversions pass this list by reference, so the steps are shared between config and
        /// entity.
        /// </summary>
        public List<TutorialStep> Steps;

        public string Identifier => Id;

        public IModelObject ToModel()
        {
            return new Tutorial
            {
                Id = Id,
                Name = Name,
                Priority = Priority,
                StartTrigger = StartTrigger,
                MatchPropertyOfTrigger = MatchPropertyOfTrigger,
                PropertyName = PropertyName,
                PropertyValue = PropertyValue,
                Steps = Steps
            };
        }

        public IDbObject FromModel(IModelObject model)
        {
            // Must be a Tutorial, or the as-cast gives null.
            var tutorial = model as Tutorial;
            return new TutorialConfig
            {
                Id = tutorial.Id,
                Name = tutorial.Name,
                Priority = tutorial.Priority,
                StartTrigger = tutorial.StartTrigger,
                MatchPropertyOfTrigger = tutorial.MatchPropertyOfTrigger,
                PropertyName = tutorial.PropertyName,
                PropertyValue = tutorial.PropertyValue,
                Steps = tutorial.Steps
            };
        }
    }
}
