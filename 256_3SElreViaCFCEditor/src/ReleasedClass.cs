using System;
using _3S.ElreVia.Core.Components;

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
}
