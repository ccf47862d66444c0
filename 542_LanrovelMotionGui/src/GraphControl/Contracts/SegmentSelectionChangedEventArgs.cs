/*
 * Pairs the segment that became selected with the one that lost selection. Both are fixed at
 * construction and read-only afterwards.
 */
using System;

namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    public class SegmentSelectionChangedEventArgs: EventArgs
    {
        private ISegment _selectedSegament;
        private ISegment _unselectedSegment;
        /// <summary>
        /// Neither argument is checked for null, so either side can come through as null.
        /// </summary>
        public SegmentSelectionChangedEventArgs(ISegment selectedSegament, ISegment unselectedSegment)
        {
            _selectedSegament = selectedSegament;
            _unselectedSegment = unselectedSegment;
        }
        public ISegment SelectedSegment
        {
            get { return _selectedSegament; }
        }
        public ISegment UnselectedSegament
        {
            get { return _unselectedSegment; }
        }
    }
}
