/*
 * Drives the library-version update table: it collects update candidates through
 * LibraryCollectorService and wraps them in a PromptUpdateModel that it hands to the view
 * listener. On Save it passes the same UpdateInformation list to LibraryVersionUpdateService; the
 * table nodes have written the user's selected versions into that list. Initialize registers the
 * controller with the supervisor, and Save or Cancel unregisters it, so one of those should follow
 * Initialize. SetAllItemsToNewestVersion selects the first available version in each affected row,
 * skipping libraries reported by a registered rebranding controller, and returns the changed rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VersionCompatibilityManager;

namespace PELTELOR.ElreVia.LibManEditor
{
    internal class LibVersionSelectionController : ILibVersionSelectionViewListener, IVersionSelectionControl
    {
        /// <summary>
        /// All four parts are int.MaxValue. A hard-coded replacement gets this as its only
        /// available version, and PromptUpdateNode compares against it to show the replacement
        /// choice as selected.
        /// </summary>
        internal static readonly Version NEWEST_VERSION = new Version(int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue);

        private readonly ILibVersionSelectionModelListener _modelListener;
        private PromptUpdateModel _tableModel;
        /// <summary>
        /// Filled by NewVersionAvailable or Initialize. The nodes write SelectedUpdateVersion
        /// straight into these objects, and Save then hands them to the update service.
        /// </summary>
        private ICollection<UpdateInformation> _updateInformationList = new LList<UpdateInformation>();

        internal LibVersionSelectionController(ILibVersionSelectionModelListener modelListener)
        {
            _modelListener = modelListener;
        }

        /// <summary>
        /// Column 1 is the current version. Column 2 is the recommended value, either a Version or
        /// the hard-coded replacement name as a string. An entry is added only when
        /// SetNewestVersion actually changes the selection.
        /// </summary>
        private void AddLibraryVersionUpdateToHashTable(PromptUpdateNode node, Dictionary<string, string> dictUpdates)
        {
            object objCurrentVersion = node.GetValue(1);
            object objNewVersion = node.GetValue(2);
            if (objCurrentVersion is IExactVersion ev && objNewVersion is Version nv)
            {
                if (ev.ToString() != nv.ToString() && node.SetNewestVersion())
                    dictUpdates.Add(node.GetValue(0) + ": " + ev.ToString(), nv.ToString());
            }
            else if (objNewVersion is string str)
            {
                if (node.SetNewestVersion())
                    dictUpdates[(string)node.GetValue(0)] = str;
            }
        }

        public bool NewVersionAvailable(bool bAutomaticUpdate)
        {
            _updateInformationList = LibraryCollectorService.Instance.GetLibraries();
            // Initialize reuses this cached list and collects again only when it is null or empty.
            return _updateInformationList != null && _updateInformationList.Count > 0;
        }

        public void Initialize()
        {
            LibVersionSelectionViewListenerSupervisor.Instance.Register(this);
            if (_updateInformationList == null || _updateInformationList.Count == 0)
            {
                _updateInformationList = LibraryCollectorService.Instance.GetLibraries();
            }
            if (_updateInformationList != null)
            {
                // An empty list still yields a model, holding a single "all up to date" row.
                _tableModel = new PromptUpdateModel(_updateInformationList);
                _modelListener.SetTableModel(_tableModel);
                _modelListener.ShowHint(string.Format(Strings.VersionSelectionControlDescription, Strings.UpdateAction));
            }
            else
                _modelListener.ShowHint(Strings.VersionSelection_NoLibrariesFound);


        }
        public void Save()
        {
            if (_updateInformationList != null && _updateInformationList.Count > 0)
            {
                // Editing is finalized before the update service reads the selections from the
                // list.
                _modelListener.FinalizeEditingAction();
                LibraryVersionUpdateService updateService = new LibraryVersionUpdateService(_updateInformationList);
                updateService.UpdateLibraryVersions();
            }
            LibVersionSelectionViewListenerSupervisor.Instance.UnRegister(this);
        }

        public void Cancel()
        {
            LibVersionSelectionViewListenerSupervisor.Instance.UnRegister(this);
        }

        /// <inheritdoc />
        public Dictionary<string, string> SetAllItemsToNewestVersion()
        {
            //Add all libraries with version change so that affected libraries can be easily compared
            var setChangedVersionInLibs = new HashSet<LibraryIdentification>();

            // The model is null until Initialize has built it.
            if (_tableModel == null)
                return null;
            var uiListenerForLibs = GetAffectedLibraries();
            if (LibVersionSelectionViewListenerSupervisor.Instance.TryGetInstance(ELibVersionSelectionUsecase.RebrandedLibrary, out var libListenerTemp))
            {
                var itemsWithHintForLibs = libListenerTemp.GetAffectedLibraries();
                setChangedVersionInLibs.AddRange(uiListenerForLibs.Except(itemsWithHintForLibs));
            }
            else
                setChangedVersionInLibs.AddRange(uiListenerForLibs);

            var returnDictionary = new Dictionary<string, string>();

            for (int i = 0; i < _tableModel.Sentinel.ChildCount; i++)
            {
                // The as-cast skips the "all up to date" placeholder row.
                var rootItem = _tableModel.Sentinel.GetChild(i) as PromptUpdateNode;
                if (rootItem != null && setChangedVersionInLibs.Contains(rootItem.LibraryIdentification))
                    AddLibraryVersionUpdateToHashTable(rootItem, returnDictionary);

            }

            if (returnDictionary.Count > 0)
                return returnDictionary;
            return null;
        }

        /// <inheritdoc />
        public ELibVersionSelectionUsecase Usecase => ELibVersionSelectionUsecase.LibraryVersion;

        public IEnumerable<LibraryIdentification> GetAffectedLibraries()
        {
            return _tableModel.GetAffectedLibraries();
        }
    }
}
