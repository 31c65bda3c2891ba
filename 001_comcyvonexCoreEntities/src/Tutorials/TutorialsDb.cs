/*
 * Defines tutorials as data. A tutorial has a start hook, an optional property name and value to
 * match, a priority and a list of steps. Each step has default settings and optional settings for
 * specific applications. The settings carry the caption and message to show, and wait flags that
 * each come with fields for a screen area, an object name, a key name, or an end hook with its own
 * property match. These types contain no logic.
 */
using com.cyvonex.Shared.DbManagement;
using com.cyvonex.Shared.Events;
using com.cyvonex.Shared.Types.App;
using com.cyvonex.Shared.Types.Tutorial;
using com.cyvonex.Shared.UI;
using System;
using System.Collections.Generic;

namespace com.cyvonex.Core.Entities.Tutorials
{     
    [Serializable]
    public class Tutorial : IModelObject
    {
        public string Identifier { get { return Id; } }
        public string Id { get; set; }
        public string Name { get; set; }
        public int Priority { get; set; }
        public HookType StartTrigger { get; set; }
        public bool MatchPropertyOfTrigger;
        public string PropertyName;
        public string PropertyValue;
        public List<TutorialStep> Steps { get; set; }
    }

    [Serializable]
    public class TutorialStep : IModelObject
    {
        public string Identifier { get { return Id; } }
        public string Id;
        public TutorialStepSettings DefaultSettings;
        public List<TutorialStepPlatformOverride> PlatformOverrides;
    }
    
    [Serializable]
    public class TutorialStepPlatformOverride
    {
        public ApplicationType App;
        public TutorialStepSettings Settings;
    }

    [Serializable]
    public class TutorialStepSettings
    {                
        public string Caption;                
        public string Message;
        public MessageAlignment MessagePosition;

        /// <summary>
        /// Each wait flag is followed by its own group of fields: the click area, the object name,
        /// the key name, or the end hook and its property match.
        /// </summary>
        public bool WaitForAreaClick;
        public bool RelativeToScreen;
        public com.cyvonex.Shared.Utilities.Rectangle ClickArea;
        public PointerDirection AlignmentWithArea;
        public WindowType WindowType;

        public bool ShowHintImage;
        public string HintSpriteName;

        public bool WaitForObjectClick;
        public string ClickObjectName;
        public bool HitWithUICamera;
        public PointerDirection AlignmentWithObject;

        public bool WaitForKey;
        public string KeyName;

        public bool WaitForHook;
        public HookType EndHook;
        public bool MatchPropertyOfEvent;
        public string PropertyName;
        public string PropertyValue;
    }
}
