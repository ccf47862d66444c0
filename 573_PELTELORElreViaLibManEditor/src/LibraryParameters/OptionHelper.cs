/*
 * Persists the splitter distance of the parameter dialog's split container in the user project
 * option storage. Values live under a fixed sub key of the user project root, then under a sub key
 * named by the persistence GUID. Storing creates the keys as needed, while restoring only reads
 * what exists and applies an integer value.
 */
namespace PELTELOR.ElreVia.LibManEditor.LibraryParameters
{
    using System;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Options;

    /// <summary>
    /// Functions of this class help while writing and reading for library parameter dialog
    /// options to the options storage.
    /// </summary>
    internal static class OptionHelper
    {
        /// <summary>
        /// Its string form names the sub key that holds the splitter value.
        /// </summary>
        private static readonly Guid s_gdPersistenceGuid = new Guid("bbbbbbbb-09bf-4740-9790-ce967a1982a0");

        private const string SUB_KEY = "{aaaaaaaa-9002-45c9-91ef-91092a724493}";
        private const string RESTORED_SPLITTER_DISTANCE = "RestoredSplitterDistance";

        internal static void StoreSplitContainerState(SplitContainer splitContainer)
        {
            if (splitContainer == null)
            {
                return;
            }

            // Writing through CreateSubKey keeps the store path independent of whether the key was
            // written before.
            OptionKeyUserProject.CreateSubKey(s_gdPersistenceGuid.ToString())[RESTORED_SPLITTER_DISTANCE] =
                splitContainer.SplitterDistance;
        }

        internal static void RestoreSplitContainerState(SplitContainer splitContainer)
        {
            if (splitContainer == null)
            {
                return;
            }

            // HasSubKey is checked first, so restoring on a fresh option store leaves the splitter
            // at its designer position.
            if (OptionKeyUserProject.HasSubKey(s_gdPersistenceGuid.ToString()))
            {
                IOptionKey optionKey = OptionKeyUserProject.OpenSubKey(s_gdPersistenceGuid.ToString());
                // Only an int value is applied; a missing value or one of another type changes
                // nothing.
                if (optionKey.HasValue(RESTORED_SPLITTER_DISTANCE, typeof(int)))
                {
                    int restoredSplitterDistance = (int)optionKey[RESTORED_SPLITTER_DISTANCE];
                    splitContainer.SplitterDistance = restoredSplitterDistance;
                }
            }
        }

        /// <summary>
        /// Each access asks the option storage for the user project root and calls CreateSubKey
        /// with SUB_KEY.
        /// </summary>
        private static IOptionKey OptionKeyUserProject
        {
            get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.UserProject).CreateSubKey(SUB_KEY); }
        }
    }
}
