using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Defines the methods an input action must implement,
	/// if it wants to check the consistence of its settings.
	/// </summary>
	/// <remarks>
	/// An example is the check if a given visual element index really exists.
	/// <para>
	/// Each input action which not implements this interface is treated as consistent.
	/// </para>
	/// </remarks>
	[ReleasedInterface]
	public interface IInputActionSupportsConsistencyCheck
	{
		/// <summary>
		/// Checks the consistency of an input action according to the given context.
		/// </summary>
        /// <param name="inputEvent">The input event to check.</param>
        /// <param name="iActionNr">The number of the action to check. If set to <c>-1</c>, all input actions
        /// of the event are checked.</param>
        /// <param name="lPosition">The position of the input action in its parent's code snippet.</param>
        /// <param name="bIntegratedVisualization">Flag whether the context of the check is a visualization integrated into a frame.</param>
		/// <returns>The consistency check result or <c>null</c> if no <paramref name="iActionNr"/> or none of the input
        /// actions of the event is not valid.</returns>
		IInputActionConsistencyCheckResult CheckConsistency( IInputEvent inputEvent, int iActionNr, long lPosition, bool bIntegratedVisualization );
	}

    /// <summary>
    /// Defines the methods an input action must implement,
    /// if it wants to check the consistence of its settings.
    /// </summary>
    /// <remarks>
    /// <see cref="IInputActionSupportsConsistencyCheck"/> allows to check consistency of a selected action. This
    /// interface allows checks which need to know other events (e.g. a "jump to selected frame" action needs
    /// the rest of the events to collect the Value/Group ids).
    /// </remarks>
    [ReleasedInterface]
    public interface IInputActionSupportsConsistencyCheck2 : IInputActionSupportsConsistencyCheck
    {
        /// <summary>
        /// Performs additional consistency checks if this action depends on the input events which are not
        /// currently checked.
        /// </summary>
        /// <param name="otherEvents">The not checked input events. Only events with originally assigned input
        /// actions are contained.</param>
        /// <param name="iActionNr">The number of action to check. If set to <c>-1</c>, all input actions
        /// of the event are checked.</param>
        /// <param name="lPosition">The position of the input action in its parent's code snippet.</param>
        /// <returns>The consistency check result or <c>null</c> if no <paramref name="iActionNr"/> or none of the input
        /// actions of the event is not valid.</returns>
        IInputActionConsistencyCheckResult CheckConsistencyWithOtherEvents(System.Collections.Generic.IEnumerable<IInputEvent> otherEvents, int iActionNr, long lPosition);
    }
}
