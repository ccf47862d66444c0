/*
 * Moving state of a curve, reporting CurveStatus.Moving. It can leave to Static or Selected by
 * assigning the shared instances from CurveState to the container. Requests for None, Editing or
 * Moving do nothing.
 */
using Lanrovel.Motion.Gui.GraphControl.Contracts;

namespace Lanrovel.Motion.Gui.GraphControl.Implementation.CurveState
{
    public class MovingState : CurveState
    {
        public MovingState()
        {
            CurveStatus = CurveStatus.Moving;
        }

        public override void SwitchToNone(IStateContainer stateContainer)
        {
        }

        public override void SwitchToEditing(IStateContainer stateContainer)
        {
        }

        /// <summary>
        /// The container's CurveState is replaced; this object holds no state of its own that
        /// changes.
        /// </summary>
        public override void SwitchToStatic(IStateContainer stateContainer)
        {
            stateContainer.CurveState = CurveState.StaticInstance;
        }

        public override void SwitchToSelected(IStateContainer stateContainer)
        {
            stateContainer.CurveState = CurveState.SelectedInstance;
        }

        public override void SwitchToMoving(IStateContainer stateContainer)
        {
        }
    }
}
