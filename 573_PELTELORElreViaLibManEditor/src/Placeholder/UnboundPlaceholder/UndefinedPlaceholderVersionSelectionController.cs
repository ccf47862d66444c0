/*
 * Finds placeholders in the collected libraries that have a default resolution but are still
 * unresolved, lists them by name in a PromptResolveModel, and on Save resolves the ones left
 * marked. NewVersionAvailable or Initialize fills the ResolutionInformation list. Initialize then
 * builds the table over the same objects, so edits in the table change the flags that Save and
 * SetAllItemsToNewestVersion read later. Save scans the libraries again instead of keeping item
 * references, and matches items to the chosen names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManEditor.Placeholder.UnboundPlaceholder
{
    internal sealed class UndefinedPlaceholderVersionSelectionController : AbstractPlaceholderController, IUndefinedPlaceholderVersionSelectionViewListener
    {
        #region fields and constructor
        private readonly IUndefinedPlaceholderVersionSelectionModelListener _modelListener;

        private PromptResolveModel _tableModel;

        /// <summary>
        /// Starts empty so that Initialize runs the library scan unless NewVersionAvailable has
        /// already filled the list.
        /// </summary>
        private ICollection<ResolutionInformation> _resolutionInformationList = new LList<ResolutionInformation>();

        internal UndefinedPlaceholderVersionSelectionController(IUndefinedPlaceholderVersionSelectionModelListener modelListener)
        {
            _modelListener = modelListener;
        }
        #endregion

        #region IUndefinedPlaceholderVersionSelectionViewListener
        /// <seealso cref="IUndefinedPlaceholderVersionSelectionViewListener"/>
        public void Initialize()
        {
            // A non-empty list left by NewVersionAvailable is reused, so the scan runs only once
            // when both calls are made in that order.
            if (_resolutionInformationList == null || _resolutionInformationList.Count == 0)
            {
                _resolutionInformationList = GetUnresolvedUnboundPlaceholders();
            }

            if (_resolutionInformationList == null)
            {
                _modelListener.SetHint(Strings.VersionSelection_NoLibrariesFound);
                return;
            }

            _tableModel = new PromptResolveModel(_resolutionInformationList);

            _modelListener.SetTableModel(_tableModel);

            // The action column title is inserted into the description, so the hint names the
            // column the user edits.
            _modelListener.SetHint(string.Format(Strings.UndefinedPlaceholderVersionSelectionControlDescription, Strings.UpdateAction));
        }

        /// <seealso cref="IUndefinedPlaceholderVersionSelectionViewListener"/>
        public bool NewVersionAvailable(bool bAutomaticUpdate)
        {
            // Always rescans and replaces the list, so a later Initialize shows the same entries
            // this answer was based on.
            _resolutionInformationList = GetUnresolvedUnboundPlaceholders();
            return (_resolutionInformationList != null && 0 < _resolutionInformationList.Count);
        }

        /// <seealso cref="IUndefinedPlaceholderVersionSelectionViewListener"/>
        public void Save()
        {
            // Editing is ended before the flags are read, so no editor is still open on the rows
            // whose choices are collected next.
            _modelListener.EndEdit();

            var placeholderListToUpdate = GetPlaceholdersListToUpdate();

            // When nothing is marked, no library is scanned and nothing changes.
            if (!placeholderListToUpdate.Any())
                return;

            var libs = LibraryCollectorService.Instance.GetLibManObjectList(false);
            foreach (var lmo in libs)
            {
                var projectHandle = lmo.MetaObject.ProjectHandle;
                var libMetaObjectGuid = lmo.MetaObject.ObjectGuid;

                var placeholders = GetUnresolvedUnboundPlaceholdersItems(lmo);
                foreach (var placeholder in placeholders)
                {
                    var phs = placeholder as IPlaceholderLibManItem4;
                    if (phs == null)
                        continue;

                    // Matching is by name only, so one chosen name resolves that placeholder in
                    // every library where it is still unresolved.
                    if (placeholderListToUpdate.Contains(phs.PlaceholderName))
                        APEnvironment.UnboundPlaceholderService.ResolveUnboundPlaceholdersRecursively(
                                                                  projectHandle, libMetaObjectGuid, phs, null);
                }
            }
        }

        public Dictionary<string, string> SetAllItemsToNewestVersion()
        {
            // Stays null when no row changes, so callers get null rather than an empty dictionary.
            // Each key is the name plus ": " and each value is the recommended-version text; for
            // example, "Foo: " maps to the newest-version label.
            Dictionary<string, string> changedPlaceholders = null;

            if (_tableModel == null)
                return changedPlaceholders;

            foreach (PromptResolveNode node in _tableModel.RootNodes)
            {
                var pName = node.GetValue(PromptResolveModel.COLIDX_PLACEHOLDER) as string;
                // Empty names and non-string values are skipped before the key is built below.
                if (string.IsNullOrEmpty(pName))
                    continue;
                var resolvedVersion = node.GetValue(PromptResolveModel.COLIDX_RECOMMENDED_VERSION) as string;
                if (resolvedVersion == null)
                    continue;
                if (node.SetNewestVersion())
                {
                    if (changedPlaceholders == null)
                        changedPlaceholders = new Dictionary<string, string>();
                    changedPlaceholders.Add(pName + ": ", resolvedVersion);
                }
            }

            return changedPlaceholders;
        }
        #endregion

        private ICollection<string> GetPlaceholdersListToUpdate()
        {
            ICollection<string> retVal = new HashSet<string>();

            if (_resolutionInformationList != null && 0 < _resolutionInformationList.Count)
            {
                foreach (ResolutionInformation resInfo in _resolutionInformationList)
                {
                    if (resInfo.ResolveToNewestVersion)
                        retVal.Add(resInfo.Placeholder);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Keeps a library's placeholders that have a default resolution but no resolution info and
        /// no effective resolution, are not flagged as needing no resolution, and are not optional.
        /// These are the entries the prompt offers to resolve.
        /// </summary>
        private HashSet<IPlaceholderLibManItem4> GetUnresolvedUnboundPlaceholdersItems(ILibManObject lmo)
        {
            var unresolved = new HashSet<IPlaceholderLibManItem4>();

            var allPlaceholders = lmo.GetAllLibraries(true).OfType<IPlaceholderLibManItem5>();
            foreach (IPlaceholderLibManItem5 ph in allPlaceholders)
            {
                // Placeholders without a default resolution are never offered here.
                if (string.IsNullOrEmpty(ph.DefaultResolution))
                {
                    continue;
                }

                var extAttributes = ExtendedLibManItemAttributes.CreateFromItem(ph);

                if (ph.ResolutionInfo == null && ph.EffectiveResolution == null && !ph.ResolutionNotRequired &&
                            !extAttributes.Optional && !unresolved.Contains(ph))
                {
                    unresolved.Add(ph);
                }
            }
            return unresolved;
        }

        private ICollection<ResolutionInformation> GetUnresolvedUnboundPlaceholders()
        {
            var retVal = new LList<ResolutionInformation>();

            var libs = LibraryCollectorService.Instance.GetLibManObjectList(false);

            if (!libs.Any())
                return retVal;

            var unresolved = new LHashSet<ResolutionInformation>();

            foreach (var lmo in libs)
            {
                var placeholders = GetUnresolvedUnboundPlaceholdersItems(lmo);
                foreach (var placeholder in placeholders)
                {
                    ResolutionInformation toAdd = new ResolutionInformation(placeholder.PlaceholderName);
                    // New entries start marked, so confirming without changes resolves every
                    // listed placeholder.
                    toAdd.ResolveToNewestVersion = true;

                    // Entries compare by name, so a placeholder that is unresolved in several
                    // libraries is listed once.
                    if (!unresolved.Contains(toAdd))
                        unresolved.Add(toAdd);
                }
            }

            retVal.AddRange(unresolved);

            // Order them for easier reading usage. 
            if (1 < retVal.Count)
                retVal.Sort(ResolutionInformationComparer.Instance);

            return retVal;
        }
    }
}
