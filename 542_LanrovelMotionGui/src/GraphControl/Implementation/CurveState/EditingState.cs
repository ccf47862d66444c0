/*
 * Editing state of a curve, reporting CurveStatus.Editable. Among these state classes, its only
 * exit is to Selected, through the shared instance held by CurveState. Every other switch request
 * is ignored.
 */
using Lanrovel.Motion.Gui.GraphControl.Contracts;

namespace Lanrovel.Motion.Gui.GraphControl.Implementation.CurveState
{
    public class EditingState : CurveState
    {
        public EditingState()
        {
            CurveStatus = CurveStatus.Editable;
        }

        /// <summary>
        /// Empty handlers leave the container's current state unchanged.
        /// </summary>
        public override void SwitchToNone(IStateContainer stateContainer)
        {
        }

        public override void SwitchToEditing(IStateContainer stateContainer)
        {
        }

        public override void SwitchToStatic(IStateContainer stateContainer)
        {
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
