#region Using Directives



#endregion

namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    /// <summary>
    /// Selects how mouse input and object manipulation are interpreted on the graph control.
    /// ObjectInputMode is the first member, so it is the default value.
    /// </summary>
    public enum GraphAccessMode
    {
        /// <summary>
        /// Manipulating objects and mouse input on graph control
        /// is performed in ObjectMode.
        /// </summary>
        ObjectInputMode,

        /// <summary>
        /// Manipulating objects and mouse input on graph control is
        /// performed in CurveMode
        /// </summary>
        CurveMode,

        /// <summary>
        /// Third input mode, alongside object and curve modes.
        /// </summary>
        InterpolationMode,
    }
}
