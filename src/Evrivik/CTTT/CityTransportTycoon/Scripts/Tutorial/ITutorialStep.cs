using System;
using System.Collections.Generic;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Tutorial
{
    /// <summary>
    /// Represents a single tutorial step. Set of steps are combined into a tutorial sequence.
    /// This interface follows the Command Pattern
    /// </summary>
    public interface ITutorialStep
    {
        /// <summary>
        /// Receives the completing step's Id, which is how the sequence knows which step finished
        /// before moving forward.
        /// </summary>
        Action<string> OnStepCompleted
        {
            get;
            set;
        }

        string Id
        {
            get;
            set;
        }

        /// <summary>
        /// Gets a value indicating whether this step can be skipped.
        /// </summary>
        bool IsSkippable
        {
            // Settable, so whether Skip does anything can change while the tutorial runs.
            get;
            set;
        }

        /// <summary>
        /// Executes the tutorial step, calling onStepCompleted
        /// passing this step Id once step is completed (so the TutorialSequence can move forward).
        /// Step completion can be done either by a state change, for example, when the game HUD is active 
        /// or when an view is shown, or while awaiting a user action, or on an command successfully executed.
        /// </summary>
        /// <param name="onStepCompleted">On step completed.</param>
        void Execute(Action<string> onStepCompleted);

        /// <summary>
        /// Skips the step, if possible. If this steps can't be skipped, does nothing.
        /// </summary>
        bool Skip();

        /// <summary>    
        /// Gets the element highlight ID to be highlighted while this step is completing. 
        /// </summary>
        List<string> ElementHighlightIds
        {
            // Get-only, and a list rather than one string, so several elements can be highlighted
            // during one step.
            get;
        }
    }
}
