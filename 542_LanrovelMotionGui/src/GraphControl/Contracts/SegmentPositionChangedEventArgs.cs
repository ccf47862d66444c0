/*
 * Pairs the segment whose position changed with a second segment impacted by it. Both are fixed at
 * construction and exposed read-only.
 */
using System;

namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    public class SegmentPositionChangedEventArgs: EventArgs
    {
        private ISegment _masterSegament;
        private ISegment _impactedSegment;
        /// <summary>
        /// Neither argument is checked for null, so either property can return null.
        /// </summary>
        public SegmentPositionChangedEventArgs(ISegment masterSegament, ISegment impactedSegment)
        {
            this._masterSegament = masterSegament;
            this._impactedSegment = impactedSegment;
        }
        public ISegment MasterSegment
        {
            get { return _masterSegament; }
        }
        public ISegment ImpactedSegament
        {
            get { return _impactedSegment; }
        }
    }
}
