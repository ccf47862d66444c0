using System;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.CFCEditor
{
    /// <summary>
    /// Carries the ids of the items selected after a change; the list is stored as given, so the
    /// event holds the caller's list and sees any later change made to it.
    /// </summary>
    [ReleasedClass]
    public class CFCSelectionChangedEventArgs : EventArgs
    {
        public CFCSelectionChangedEventArgs(System.Collections.Generic.IList<long> selectedItems)
        {
            SelectedItems = selectedItems;
        }

        public System.Collections.Generic.IList<long> SelectedItems { get; private set; }
    }

    [ReleasedClass]
    public class CFCRoutingEventArgs : EventArgs
    {
        /// <summary>
        /// The argument order differs from the property order; callers pass the project handle
        /// first, then the object guid.
        /// </summary>
        public CFCRoutingEventArgs(int projectHandle, Guid guidObject)
        {
            ObjectGuid = guidObject;
            ProjectHandle = projectHandle;
        }

        public Guid ObjectGuid
        {
            get;
            private set;
        }

        public int ProjectHandle { get; private set; }
    }

    /// <summary>
    /// Carries the id of the item that the editor added or removed (ICFCEditor.ItemAdded, ItemRemoved); written from
    /// those events, as no part held it.
    /// </summary>
    [ReleasedClass]
    public class CFCItemEventArgs : EventArgs
    {
        public CFCItemEventArgs(long itemId)
        {
            ItemId = itemId;
        }

        public long ItemId { get; private set; }
    }
}
