/*
 * Holds a segment and its index alongside a function component, a ComponentState and a comment
 * string; it carries data only, with nothing here validating or linking them.
 */
using Lanrovel.Motion.Contracts.EditorFacade.EndModel;
using Lanrovel.Motion.Contracts.Model.Functions;

namespace Lanrovel.Motion.Implementations.Presenter.Presenters
{
   public class RemovedElementsInfo
    {
        public ISegment Segment { get; set; }
        public int SegmentIndex { get; set; }
        public IFunctionComponent MathematicalObject { get; set; }
        public ComponentState ComponentState { get; set; }
        public string Comment{ get; set; }
    }
}
