namespace Lanrovel.Engineering.AddOns
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;

    using Microsoft.Win32;

    using Lanrovel.Engineering.Adapter;
    using Lanrovel.Engineering.OEMManagement;

    /// <summary>
    /// AddOn registry. Reads all installed AddOns managed by the prime installer.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "All tracing defines will be disable for release version.")]
    internal static class AddOnRegistry
    {
        /// <summary>
        /// Map of installed runtime parts. The key is the AddOn guid.
        /// </summary>
        private static readonly Dictionary<Guid, AddOnInfo> InstalledAddOns = new Dictionary<Guid, AddOnInfo>();

        /// <summary>
        /// Names of the functions the installed AddOns offer (their "Functions" value).
        /// </summary>
        private static readonly HashSet<string> AvailableFunctions = new HashSet<string>(StringComparer.Ordinal);

        #region Methods

        /// <summary>
        /// Reads the installed AddOns from the registry.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "All tracing defines will be disable for release version.")]
        internal static void Initialize()
        {
            // /////////////////////////////////////////////////////////////////////
            // perform AddOn initializing unilateral
            // read the AddOn guids from the prime installer
            RegistryKey customersKey = BrandConfiguration.GetRegistryKeyFromToolRegistration("Customers");
            // Without the customers registration key no AddOn is known, so every IsInstalled call
            // answers false.
            if (customersKey == null)
            {
                return;
            }

            foreach (string customerName in customersKey.GetSubKeyNames())
            {
                // Only subkeys whose name parses as a Guid count as AddOns; any other subkey is
                // skipped.
                if (!Guid.TryParse(customerName, out Guid addOnIdentifier))
                {
                    continue;
                }

                // A subkey listed a moment ago can vanish before it is opened, which yields null
                // here.
                RegistryKey customerKey = customersKey.OpenSubKey(customerName);
                if (customerKey == null)
                {
                    continue;
                }

                Version version = null;
                var versionSource = customerKey.GetValue("Version")?.ToString();
                if (!string.IsNullOrEmpty(versionSource))
                {
                    // A version string that does not parse is treated like a missing one, so the
                    // AddOn is dropped below.
                    if (!Version.TryParse(versionSource, out version))
                    {
                        version = null;
                    }
                }

                DateTime installDate = DateTime.MinValue;
                var installDateValue = customerKey.GetValue("InstallDate")?.ToString();
                if (!string.IsNullOrEmpty(installDateValue))
                {
                    // The date is parsed with the invariant culture so the result does not depend
                    // on the machine locale.
                    if (!DateTime.TryParse(
                        installDateValue,
                        CultureInfo.InvariantCulture,
                        DateTimeStyles.None,
                        out installDate))
                    {
                        // An unparsable date falls back to DateTime.MinValue and does not exclude
                        // the AddOn.
                        installDate = DateTime.MinValue;
                    }
                }

                // The version is the only required value; an entry without a usable version is not
                // registered.
                if (version != null)
                {
                    var addOn = new AddOnInfo(addOnIdentifier, version, installDate);
                    // Add throws on a key already present, so calling Initialize twice without
                    // clearing the map fails on the first AddOn.
                    InstalledAddOns.Add(addOnIdentifier, addOn);
                    if (customerKey.GetValue("Functions") is string[] functions)
                    {
                        AvailableFunctions.UnionWith(functions);
                    }
                }
            }
        }
        #endregion Methods

        /// <summary>
        /// Determines whether the specified add on id is installed.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>True if the id installed, otherwise false.</returns>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int", Justification = "Method will be used by external applications")]
        public static bool IsInstalled(Guid id)
        {
            // Answers false for every id until Initialize has run.
            return InstalledAddOns.ContainsKey(id);
        }

        /// <summary>
        /// Determines whether an installed AddOn offers the function; false until Initialize has run.
        /// </summary>
        public static bool IsFunctionAvailable(string functionName)
        {
            return functionName != null && AvailableFunctions.Contains(functionName);
        }
    }
}
