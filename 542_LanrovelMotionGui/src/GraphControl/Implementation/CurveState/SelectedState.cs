/*
 * Selected state, reporting CurveStatus.Selected, and the hub of the state machine. It can switch
 * the container to None, Editing, Static or Moving. Among these state classes, it is the only one
 * that leads into Editing or Moving.
 */
using Lanrovel.Motion.Gui.GraphControl.Contracts;

namespace Lanrovel.Motion.Gui.GraphControl.Implementation.CurveState
{
    public class SelectedState : CurveState
    {
        public SelectedState()
        {
            CurveStatus = CurveStatus.Selected;
        }

        public override void SwitchToNone(IStateContainer stateContainer)
        {
            stateContainer.CurveState = CurveState.NoneInstance;
        }

        /// <summary>
        /// Already selected, so the request leaves the container as it is.
        /// </summary>
        public override void SwitchToSelected(IStateContainer stateContainer)
        {
        }

        public override void SwitchToEditing(IStateContainer stateContainer)
        {
            stateContainer.CurveState = CurveState.EditingInstance;
        }

        public override void SwitchToStatic(IStateContainer stateContainer)
        {
            stateContainer.CurveState = CurveState.StaticInstance;
        }

        public override void SwitchToMoving(IStateContainer stateContainer)
        {
            stateContainer.CurveState = CurveState.MovingInstance;
        }
    }
}
