#region Using Directives

using System;
using Lanrovel.Motion.Gui.GraphControl.Implementation.CurveState;

#endregion

namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    /// <summary>
    /// Defines methods, properties and events to be used by
    /// providing switching between curve states.
    /// </summary>
    public interface IStateContainer
    {
        /// <summary>
        /// Current curve state object.
        /// </summary>
        CurveState CurveState { get; set; }
        
        /// <summary>
        /// Event for telling to the concrete object
        /// when CurveState is being changed for the 
        /// object as a whole.
        /// </summary>
        event EventHandler StateChanged;
    }
}
