/*
 * Reads and writes library manager settings in a per-user HKCU option subkey: the repository list
 * and the mapping for unmanaged libraries. Every access obtains the subkey again through
 * OptionKey, so no key object is held. An OEM customization value for the mapping takes precedence
 * over the stored user setting.
 */
using System.Collections;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;


namespace PELTELOR.ElreVia.LibManObject
{
    internal abstract class OptionsHelper
    {
        private static readonly string REPOSITORIES = "Repositories";
        private static readonly string UNMANAGED_LIBRARY_MAPPING = "UnmanagedLibraryMapping";
        internal static readonly string SUB_KEY =
            "{743BB663-138C-4141-903E-C0CE1DD0588E}";

        public static ArrayList Repositories
        {
            get
            {
                // A missing or wrongly typed value yields a new empty list, and a stored null also
                // becomes an empty list. Null entries are removed walking backwards so RemoveAt
                // does not shift indices not yet visited; for example, [a, null, b] becomes [a,
                // b].
                if (OptionKey.HasValue(REPOSITORIES, typeof(ArrayList)))
                {
                    ArrayList stList = (ArrayList)OptionKey[REPOSITORIES];
                    if (null == stList)
                        stList = new ArrayList();
                    for (int i = stList.Count - 1; i >= 0; i--)
                    {
                        if (null == stList[i])
                            stList.RemoveAt(i);
                    }
                    return stList;
                }
                else
                    return new ArrayList();
            }
            set
            {
                OptionKey[REPOSITORIES] = value;
            }
        }

        public static Hashtable UnmanagedLibraryMapping
        {
            get
            {
                // The OEM customization overrides the user setting. If that value is not a
                // Hashtable, an empty table is returned instead of falling back to the stored
                // option. The setter still writes to the user option while this override is
                // active.
                if (APEnvironment.Engine.OEMCustomization.HasValue("LibManObject", "UnmanagedLibraryMapping"))
                    return APEnvironment.Engine.OEMCustomization.GetValue("LibManObject", "UnmanagedLibraryMapping") as Hashtable ?? new Hashtable();

                if (OptionKey.HasValue(UNMANAGED_LIBRARY_MAPPING, typeof(Hashtable)))
                    return (Hashtable)OptionKey[UNMANAGED_LIBRARY_MAPPING];
                return new Hashtable();
            }
            set
            {
                OptionKey[UNMANAGED_LIBRARY_MAPPING] = value;
            }
        }

        /// <summary>
        /// The subkey is requested through CreateSubKey under the HKCU root on each access.
        /// </summary>
        private static IOptionKey OptionKey
        {
            get
            {
                return APEnvironment.OptionStorage.GetRootKey(OptionRoot.HKCU).CreateSubKey(
                    SUB_KEY);
            }
        }
    }
}
