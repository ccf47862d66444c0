/*
 * Describes a selection change on graphical objects as two read-only id lists, one for newly
 * selected and one for newly unselected objects, plus the modifier key held. Because it derives
 * from CancelEventArgs, a handler can set Cancel to veto the change.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    public class GraphicalObjectSelectionChangedEventArgs: CancelEventArgs
    {
        private ReadOnlyCollection<UniqueId> _selectedObjectIds;
        private ReadOnlyCollection<UniqueId> _unselectedObjectIds;
        private ModifiedKey modifierKey;
        public GraphicalObjectSelectionChangedEventArgs(ReadOnlyCollection<UniqueId> selectedObjectIds, ReadOnlyCollection<UniqueId> unselectedObjectIds): base()
        {
            _selectedObjectIds = selectedObjectIds;
            _unselectedObjectIds = unselectedObjectIds;
            // Starts as None, so the key reads None unless code in the same assembly sets it.
            ModifierKey = ModifiedKey.None;
        }
        public ReadOnlyCollection<UniqueId> SelectedObjectIds
        {
            get { return _selectedObjectIds; }
        }
        public ReadOnlyCollection<UniqueId> UnselectedObjectIds
        {
            get { return _unselectedObjectIds; }
        }
        public ModifiedKey ModifierKey
        {
            get
            {
                return modifierKey;
            }

            // The setter is internal, so handlers outside the assembly can read the key but not
            // change it.
            internal set
            {
                this.modifierKey = value;
            }
        }
    }
}
