/*
 * Holds one library's display name, parsed into title, version and company, together with its
 * update versions newest first, the user's selection and an optional hard-coded replacement name.
 */
using System;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>
    /// Holds the available update versions of a library and the version selected by the user.
    /// </summary>
    internal class UpdateInformation
    {
        internal readonly string DisplayName;
        internal readonly string Title;
        internal readonly ILibraryVersion CurrentVersion;
        internal readonly string Company;
        internal readonly Version[] AvailableUpdateVersions;
        /// <summary>
        /// Null means "do not update". The table node sets it to null when the first choice is
        /// picked.
        /// </summary>
        internal Version SelectedUpdateVersion;
        internal readonly string HardCodedLibDisplayName;

        internal UpdateInformation(string stDisplayName, Version[] availableUpdateVersions, string stHardCodedLibDisplayName)
        {
            DisplayName = stDisplayName;
            Common.ParseDisplayName(DisplayName, out Title, out CurrentVersion, out Company);

            //newest version first
            var versions = new LList<Version>();
            // Reverses the input, which callers pass sorted ascending: [1.0, 1.2, 2.0] becomes
            // [2.0, 1.2, 1.0], so index 0 is the newest version.
            for (int i = availableUpdateVersions.Length - 1; i >= 0; i--)
            {
                versions.Add(availableUpdateVersions[i]);
            }
            AvailableUpdateVersions = versions.ToArray();
            HardCodedLibDisplayName = stHardCodedLibDisplayName;
        }
    }
}
