using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Interface grouping configuration particularities for visualization elements.
    /// </summary>
    [ReleasedInterface]
    public interface IInputConfiguration
    {
        /// <summary>
        /// Gets page of input events possible for this element type.
        /// </summary>
        IInputEvent[] InputEvents
        {
            // Fixed for each element type, not for each instance.
            get;
        }

        /// <summary>
        /// Gets page of complex inputs possible for this element type.
        /// </summary>
        IComplexInput[] ComplexInputs
        {
            // Complex inputs also depend on the element type and are listed separately from the
            // input events.
            get;
        }


        /// <summary>
        /// Gets a value indicating whether standard input handling is used.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if standard input handling is used; otherwise, <c>false</c>.
        /// </value>
        bool StandardInputhandling
        {
            // When true, the element uses the standard input handling instead of its own.
            get;
        }
    }

    /// <summary>
    /// Input configuration allowing to set the input actions of an event.
    /// </summary>
    [ReleasedInterface]
    public interface IInputConfiguration2 : IInputConfiguration
    {
        /// <summary>
        /// Sets the input actions to the event.
        /// </summary>
        /// <param name="intputEvent">The input event.</param>
        /// <param name="inputActions">The input actions.</param>
        void SetInputActions(IInputEvent intputEvent, System.Collections.Generic.IEnumerable<IInputAction> inputActions);
    }
}
