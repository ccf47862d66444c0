/*
 * Carries the box id, the pin group name and the new GroupState for an event about one pin group
 * of a box.
 */
using System;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    public class BoxPinGroupEventArgs : EventArgs
    {
        private long _lIdBox = 0;
        public long BoxId { get { return _lIdBox; } }
        private string _stGroupName;
        public string Name { get { return _stGroupName; } }
        private GroupState _newState;
        public GroupState State { get { return _newState; } }
        public BoxPinGroupEventArgs(long lIdBox, string stGroupName, GroupState newState)
        {
            _lIdBox = lIdBox;
            _stGroupName = stGroupName;
            _newState = newState;
        }
    }
}
