/*
 * Initial-style state reporting CurveStatus.None. From here a curve can become Static or Selected.
 * Requests for Editing or Moving are ignored, so these cannot be reached directly and only happen
 * via Selected.
 */
using Lanrovel.Motion.Gui.GraphControl.Contracts;

namespace Lanrovel.Motion.Gui.GraphControl.Implementation.CurveState
{
    public class NoneState : CurveState
    {
        public NoneState()
        {
            CurveStatus = CurveStatus.None;
        }

        public override void SwitchToNone(IStateContainer stateContainer)
        {
        }

        public override void SwitchToEditing(IStateContainer stateContainer)
        {
        }

        public override void SwitchToStatic(IStateContainer stateContainer)
        {
            // Assigns a shared instance, so every curve in Static uses the same StaticState
            // object.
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
