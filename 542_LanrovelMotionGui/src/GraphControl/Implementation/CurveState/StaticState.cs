/*
 * Static state of a curve, reporting CurveStatus.Static. It can switch to None or Selected through
 * the shared instances on CurveState. Requests for Editing, Moving or Static leave the container
 * in this state.
 */
using Lanrovel.Motion.Gui.GraphControl.Contracts;

namespace Lanrovel.Motion.Gui.GraphControl.Implementation.CurveState
{
    public class StaticState : CurveState
    {
        public StaticState()
        {
            CurveStatus = CurveStatus.Static;
        }

        public override void SwitchToNone(IStateContainer stateContainer)
        {
            stateContainer.CurveState = CurveState.NoneInstance;
        }

        /// <summary>
        /// Editing is not reachable directly from Static; the curve must be selected first.
        /// </summary>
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
