using System;

namespace ELREVIA.InstallerIntegration.ProjectInspectionData
{
    /// <summary>
    /// Contains the addons that are blacklisted and shouldn't be pulled back into the project file
    /// </summary>
    internal static class PackageBlackList
    {
        /// <summary>
        /// Identifiers are parsed from fixed text.
        /// </summary>
        private static Guid ApAddonToolkit => new Guid("B16AAEBB-AB28-4626-98FF-409F367CCEC5");
        private static Guid CompatibilityPackage => new Guid("2AA2AE82-3AF4-4B69-81F1-02FF88EB8867"); //ELREVIA Compatibility
        private static Guid PackageManagerPackage => new Guid("d7f04bac-d3d4-441a-a18e-efe106654794"); // PackageManager

        /// <summary>
        /// Each access builds a new array of new Guids, so a caller that changes the returned array
        /// affects no other caller.
        /// </summary>
        internal static Guid[] All => new Guid[] { ApAddonToolkit, CompatibilityPackage, PackageManagerPackage };
    }

}
