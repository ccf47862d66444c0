/*
 * Immutable record of a placeholder whose resolution in use is older than required. It holds the
 * placeholder name, both versions, the library manager item and the GUID of the library manager
 * object. LibManObjectFacade creates one for each such placeholder it finds.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManObject
{
    [DebuggerDisplay("Placeholder: {PlaceholderName}, VersionInUse: {VersionInUse}, VersionRequired: {VersionRequired}")]
    internal class TooOldPlaceholderResolution : ITooOldPlaceholderResolution
    {
        /// <summary>
        /// All values are set here and the setters are private, so an instance never changes after
        /// it is built.
        /// </summary>
        internal TooOldPlaceholderResolution(string stPlaceholderName, Version versionInUse, Version versionRequired, ILibManItem lmi, Guid gdLibManObject)
        {
            PlaceholderName = stPlaceholderName;
            VersionInUse = versionInUse;
            VersionRequired = versionRequired;
            LibManItem = lmi;
            LibManObject = gdLibManObject;
        }

        public string PlaceholderName { get; private set; }

        public Version VersionInUse { get; private set; }

        public Version VersionRequired { get; private set; }

        public ILibManItem LibManItem { get; private set; }

        public Guid LibManObject { get; private set; }
    }
}
