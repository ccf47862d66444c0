#region Using Directives



#endregion

namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    /// <summary>
    /// States that the curve can be in
    /// </summary>
    public enum CurveStatus
    {
        /// <summary>
        /// First member, so it is the default value of an unassigned CurveStatus field.
        /// </summary>
        None,
        Creating,
        Selected,
        Editing,
        Static,
        Moving,
        // The names of another version's curve states.
        Undefined,
        Editable = Editing,
        Loaded,
        Full,
        Tail,
        Nozzle,
        BeingDrawn,
        Forbidden,
        Curve,
        KneeIsLocked,
    }
}
