using System.Collections.Generic;
using com.cyvonex.Shared.Types.Tutorial;

namespace com.cyvonex.Shared.DTO.Tutorial
{
    /// <summary>
    /// Defines a tutorial
    /// </summary>
    public class TutorialDTO
    {
        /// <summary>
        /// The id of the group of tutorials such as "Start Tutorials"
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// The name of the group such as "Start Tutorials"
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The priority for this tutorial
        /// For example if we have two tutorials in a group
        /// then the tutorial with the higher priority will be triggered first
        /// </summary>
        public int Priority { get; set; }

        /// <summary>
        /// The id of the current tutorial
        /// For example this tutorial might be "Abilities Introduction"
        /// </summary>
        public string TutorialId { get; set; }

        /// <summary>
        /// The hook that this tutorial can be started
        /// <see cref="Events.HookType"/>
        /// </summary>
        public Events.HookType StartTrigger { get; set; }

        /// <summary>
        /// To specify that a certain Property of the trigger MUST match a certain value
        /// </summary>
        public bool MatchPropertyOfTrigger { get; set; }

        /// <summary>
        /// The name of the property 
        /// </summary>
        public string PropertyName { get; set; }

        /// <summary>
        /// The property value to match
        /// </summary>
        public string PropertyValue { get; set; }

        /// <summary>
        /// Used to tag if this tutorial is completed or not
        /// </summary>
        public bool IsCompleted { get; set; }

        /// <summary>
        /// Used to tag if this tutorial is skipped or not
        /// </summary>
        public bool IsSkipped { get; set; }

        /// <summary>
        /// Used to tag if this tutorial is started or not
        /// </summary>
        public bool IsStarted { get; set; }

        /// <summary>
        /// The list of steps
        /// <see cref="TutorialStepDTO"/>
        /// </summary>
        public List<TutorialStepDTO> Steps { get; set; }
    }

    /// <summary>
    /// Defines a step in the tutorial group
    /// </summary>
    public class TutorialStepDTO
    {
        /// <summary>
        /// See <see cref="TutorialDTO"/>
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// See <see cref="TutorialDTO"/>
        /// </summary>
        public string TutorialId { get; set; }

        /// <summary>
        /// The unique id in this tutorial for the step
        /// For example : Step1, Step2 etc
        /// </summary>
        public string StepId { get; set; }

        /// <summary>
        /// The caption to show
        /// </summary>
        public string Caption { get; set; }

        /// <summary>
        /// The message to show
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// The message position. Can be UP, DOWN, LEFT or RIGHT
        /// The message position is relative to the screen and not the area
        /// </summary>
        public MessageAlignment MessagePosition { get; set; }

        /// <summary>
        /// Specify if we have to wait for a click in the tutorials window
        /// </summary>
        public bool WaitForAreaClick { get; set; }

        /// <summary>
        /// If true the indication area will be noted relative to screen size,
        /// imagine the following case. You want to indicate a the first slot in the inventory. 
        /// Now if you use the actual Unity coordinates then it is hard to adapt that
        /// across different resolutions. Say 0.123,0,124 runs well with a 19:9 resolution but not
        /// does not work with a 16:9 resolution. Now if relative to screen is true then you can 
        /// submit a coordinates like 1,480,600 X480,Y600 and since relative to screen is set to true
        /// the system will make a conversion.
        /// </summary>
        public bool RelativeToScreen { get; set; }

        /// <summary>
        /// The area where we want the user to click or to indicate
        /// </summary>
        public Utilities.Rectangle ClickArea { get; set; }

        /// <summary>
        /// The direction of the pointer for the area that we want to indicate
        /// </summary>
        public PointerDirection AlignmentWithArea { get; set; }

        /// <summary>
        /// This is the type of the window we want to trigger
        /// If this is none (default) then window with this TutorialId must be
        /// already open
        /// </summary>
        public UI.WindowType WindowType { get; set; }

        /// <summary>
        /// Specify if we want to have a hint image too
        /// </summary>
        public bool ShowHintImage { get; set; }

        /// <summary>
        /// The sprite name for the hint image. In this project the sprite names are actually
        /// the textures names
        /// </summary>
        public string HintSpriteName { get; set; }

        /// <summary>
        /// Specify if this step will wait for an object click
        /// </summary>
        public bool WaitForObjectClick { get; set; }

        /// <summary>
        /// The name of the object to wait
        /// </summary>
        public string ClickObjectName { get; set; }

        /// <summary>
        /// If true, we do not use the physics system but we use the UI raycast to indicate that the object is clicked
        /// </summary>
        public bool HitWithUICamera { get; set; }

        /// <summary>
        /// The position of the pointer around the object if we want to indicate something regarding the object
        /// </summary>
        public PointerDirection AlignmentWithObject { get; set; }

        /// <summary>
        /// Specify if we want to wait for a key to be pressed (mobile/pc/keyboard/etc)
        /// </summary>
        public bool WaitForKey { get; set; }

        /// <summary>
        /// The name of the key to wait
        /// </summary>
        public string KeyName { get; set; }

        /// <summary>
        /// Specify if we want to wait for a custom event - hook
        /// </summary>
        public bool WaitForHook { get; set; }

        /// <summary>
        /// Specify the Hook we want to trigger so we can move to the next step
        /// </summary>
        public Events.HookType EndHook { get; set; }

        /// <summary>
        /// To specify that a certain Property of the event MUST match a certain value
        /// </summary>
        public bool MatchPropertyOfEvent { get; set; }

        /// <summary>
        /// The name of the property of the event must have
        /// </summary>
        public string PropertyName { get; set; }

        /// <summary>
        /// The value of the property the event must have
        /// </summary>
        public string PropertyValue { get; set; }

        /// <summary>
        /// Tags if this is the current step
        /// </summary>
        public bool IsCurrent { get; set; }

        /// <summary>
        /// Tags if this step if started
        /// </summary>
        public bool IsStarted { get; set; }

        /// <summary>
        /// Tags if this step is complete
        /// </summary>
        public bool IsCompleted { get; set; }

        /// <summary>
        /// tags if this step is skipped
        /// </summary>
        public bool IsSkipped { get; set; }
    }
}
