/*
 * Lets the user pick one or more library files and pairs each chosen path with the converter
 * factory guid of the filter entry that was active. MakeFilter builds the filter string and a
 * parallel guid list with one guid per filter entry, so the dialog's FilterIndex can pick the
 * guid. The dialog's last folder state is restored before it is shown and stored again only after
 * OK.
 */
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.MessageService;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManEditor
{
    [TypeGuid("{212B4095-A090-4DBF-A3AD-1CBCDABDD25C}")]
    public class SelectLibraryFileHelper : ISelectLibraryToInstallProvider
    {
        #region Fields

        /// <summary>
        /// The guid for storing the last used dir.
        /// </summary>
        static readonly System.Guid DialogStateGuid = new System.Guid("{BCEC2D31-EAE7-49a4-BF92-9D6D816DFA25}");

        #endregion

        public ILibraryToInstall[] SelectLibrariesToInstall(IWin32Window parentWindow)
        {
            LList<System.Guid> converterFactoryGuidList;
            MakeFilter(out string stFilter, out converterFactoryGuidList);

            OpenFileDialog ofd = new OpenFileDialog
            {
                FilterIndex = 1,
                Multiselect = true,
                Filter = stFilter,
                Title = Strings.FileOpenTitle
            };

            FileDialogHelper.RestoreState(ofd, DialogStateGuid);

            if (ofd.ShowDialog(parentWindow) == DialogResult.OK)
            {
                FileDialogHelper.StoreState(ofd, DialogStateGuid);

                // FilterIndex is 1-based, hence the minus one; every selected file gets the same
                // converter guid, e.g. FilterIndex 4 picks the first converter slot after the
                // three leading ones.
                return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(ofd.FileNames, 
                                                            f => (ILibraryToInstall)new LibraryToInstall { LocalPath = f, ConverterFactory = converterFactoryGuidList[ofd.FilterIndex - 1] }));
            }

            // Cancel yields an empty array rather than null, so callers can iterate the result
            // directly.
            return System.Array.Empty<ILibraryToInstall>();
        }


        private static void MakeFilter(out string stFilter, out LList<System.Guid> converterFactoryGuidList)
        {
            stFilter = Strings.FileOpenFilter_BeforeConverters + "|";

            // These three empty guids are the slots for the entries in the text ahead of the
            // converters; this count has to match that text's entry pairs or later indices shift.
            converterFactoryGuidList = new LList<System.Guid>
            {
                System.Guid.Empty,
                System.Guid.Empty,
                System.Guid.Empty
            };

            // Converters
            foreach (IProjectConverterFactory converterFactory in APEnvironment.ObjectMgr.ProjectConverterFactoryManager.Factories)
            {
                // A factory that throws is skipped so the rest of the converters still show up.
                try
                {
                    if (converterFactory.ProjectType == ProjectType.eLibrary)
                    {
                        stFilter += converterFactory.FileFilter + "|";
                        System.Guid converterGuid = TypeGuidAttribute.FromObject(converterFactory).Guid;
                        // Each entry is a description and a pattern joined by '|', so
                        // "A|*.a|B|*.b" splits into 4 parts, giving 2 entries that both map to
                        // this factory's guid.
                        int iConverterCount = converterFactory.FileFilter.Split('|').Length / 2;
                        for (int iFilter = 0; iFilter < iConverterCount; ++iFilter)
                            converterFactoryGuidList.Add(converterGuid);
                    }
                }
                catch
                {
                }
            }

            stFilter += Strings.FileOpenFilter_AfterConverters;

            // This slot matches the entry appended after the converters.
            converterFactoryGuidList.Add(System.Guid.Empty);
        }

        private class LibraryToInstall : ILibraryToInstall
        {
            public string           LocalPath       { get; set; }
            public System.Guid      ConverterFactory { get; set; }
        }
    }
}
