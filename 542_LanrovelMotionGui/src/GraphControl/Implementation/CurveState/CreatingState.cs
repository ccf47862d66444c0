/*
 * Implements the creating stage of a curve's state machine: this state reports
 * CurveStatus.Creating and, when asked, moves its container to the shared none, static or selected
 * state instance. Requests to switch to editing or moving make no change, so the container stays
 * in the creating state.
 */
using Lanrovel.Motion.Gui.GraphControl.Contracts;

namespace Lanrovel.Motion.Gui.GraphControl.Implementation.CurveState
{
    /// <summary>
    /// Creating curve state for curve object
    /// </summary>
    public class CreatingState : CurveState
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CreatingState"/> class.
        /// </summary>
        public CreatingState()
        {
            // Replaces the Undefined status that the base constructor set, since that constructor
            // runs first.
            CurveStatus = CurveStatus.Creating;
        }

        #endregion

        #region Methods

        #region Public

        public override void SwitchToNone(IStateContainer stateContainer)
        {
            stateContainer.CurveState = NoneInstance;
        }

        public override void SwitchToEditing(IStateContainer stateContainer)
        {

        }

        public override void SwitchToStatic(IStateContainer stateContainer)
        {
            stateContainer.CurveState = StaticInstance;
        }

        public override void SwitchToSelected(IStateContainer stateContainer)
        {
            stateContainer.CurveState = SelectedInstance;
        }


        public override void SwitchToMoving(IStateContainer stateContainer)
        {

        }

        #endregion

        #endregion
    }
}
