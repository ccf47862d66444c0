namespace PELTELOR.ElreVia.LibManEditor.AddManagedLibrary.BrowserControl
{
    using System;

    /// <summary>
    /// Represents a user selection.
    /// </summary>
    public struct SelectionInfo
    {
        /// <summary>
        /// Ctor.
        /// </summary>
        public SelectionInfo(string displayName, Guid objectGuid)
        {
            // A library-only selection should pass Guid.Empty for objectGuid.
            LibraryDisplayName = displayName;
            ObjectGuid         = objectGuid;
        }

        /// <summary>
        /// The display name of the selected library.
        /// </summary>
        public string LibraryDisplayName { get; }

        /// <summary>
        /// An object guid if an object is selected as well, otherwise Guid.Empty is returned.
        /// </summary>
        public Guid ObjectGuid { get; }
    }
}
