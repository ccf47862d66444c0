using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>
    //  This class is used to gather information about library versions and to store those versions and the respective library title and company in objects of type UpdateInformation
    /// </summary>
    internal class LibraryCollectorService
    {
        /// <summary>
        /// Gets the library collector service instance.
        /// </summary>
        internal static LibraryCollectorService Instance { get; } = new LibraryCollectorService();

        private LibraryCollectorService()
        { }

        /// <summary>
        /// Returns an entry only when a hard-coded replacement is known for the item and its source
        /// library is among the installed ones. bContinue tells the caller to skip items of an
        /// unknown kind.
        /// </summary>
        private UpdateInformation CreateHardCodedReplacementUpdateInformation(ILibManObject lmo, ILibManItem lmi, IManagedLibrary[] allLibraries, out bool bContinue)
        {
            bContinue = false;
            string stLibDisplayName = string.Empty;
            if(lmi is IManagedLibManItem)
            {
                stLibDisplayName = lmi.Name;
            }else if (lmi is RedirectedPlaceholderItem rp)
            {
                stLibDisplayName = rp.DefaultResolution; //DefaultResolution is the Title of the Library that is referenced
            }else if(lmi is IPlaceholderLibManItem)
            {
                // An unbound placeholder uses the resolution reported for it as display name.
                if (!Common.IsUnboundPlaceholder((ILibManObject5)lmo, lmi, out string stPlaceholderRes))
                    stLibDisplayName = Common.GetDisplayNameForPlaceholderItem(lmi);
                else
                    stLibDisplayName = stPlaceholderRes;
            }
            else
            {
                // Items that are neither managed, redirected nor placeholder items are skipped
                // entirely by the caller.
                bContinue = true;
                return null;
            }

            // An empty result means no hard-coded replacement exists for this item name.
            string stHardCodedLibDisplayName = APEnvironment.HardCodedUpdateProvider.LookForHardCodedLibrary(lmi.Name, out string stSourceTitle, out string stSourceCompany);
            if (stHardCodedLibDisplayName!= string.Empty)
            {
                foreach(IManagedLibrary managedLib in allLibraries)
                {
                    // The replacement is offered only if its source library is installed, matched
                    // by both title and company.
                    if(managedLib.Title == stSourceTitle && managedLib.Company == stSourceCompany)
                    {
                        // NEWEST_VERSION marks this entry as a replacement rather than a real
                        // version. The table and the selection code compare against it.
                        return new UpdateInformation(stLibDisplayName, new System.Version[] { LibVersionSelectionController.NEWEST_VERSION }, stHardCodedLibDisplayName);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Gives the name used as the display name of an entry. A redirected placeholder yields the
        /// library it points to, and an unbound placeholder yields the resolution reported for it.
        /// Anything else yields the item name.
        /// </summary>
        internal string DetermineLibManItemName(ILibManObject lmo, ILibManItem lmi)
        {
            var stLibName = lmi.Name;
            if (lmi is RedirectedPlaceholderItem rp)
            {
                //version of resolved placeholder is never "*", uses specific version
                stLibName = rp.DefaultResolution;
            }
            else if(lmi is IPlaceholderLibManItem)
            {
                //version of non-resolved placeholder is always "*"
                if (Common.IsUnboundPlaceholder((ILibManObject5)lmo, lmi, out string stPlaceholderRes))
                    stLibName = stPlaceholderRes;
            }
            //else case is that lmi is a managed lib item
            //in this case just take the library name (version is "*")
            return stLibName;
        }

        //find out if updates exist and if they exist add them to the updateList
        private void AddLibraryCandidatesToUpdateList(IManagedLibrary[] allLibraries, ILibManObject lmo, IEnumerable<ILibManItem> candidates, LList<UpdateInformation> updateList)
        {
            // One configuration is shared by all candidates of this library manager.
            var configuration = new UpdateVersionsCollectConfiguration();
            foreach (var lmi in candidates)
            {
                if (lmi.SystemLibrary) //skip system libraries
                    continue;

                UpdateInformation updateInfo;
                var availableRemoteVersions = new LList<System.Version>();
                availableRemoteVersions.AddRange(UpdateVersionsCollectorService.CollectUpdateVersions(lmo, lmi, allLibraries, configuration));

                bool bContinue;
                updateInfo = CreateHardCodedReplacementUpdateInformation(lmo, lmi, allLibraries, out bContinue);
                if (bContinue)
                    continue;

                // A hard-coded replacement is kept only when no newer versions were found, because
                // found versions overwrite updateInfo below.
                var stLibDisplayName = DetermineLibManItemName(lmo, lmi);//get the title of the lib
                if (availableRemoteVersions.Count > 0)
                {
                    // Sorted ascending here; UpdateInformation reverses the order so the newest
                    // version ends up first.
                    availableRemoteVersions.Sort();
                    updateInfo = new UpdateInformation(stLibDisplayName, availableRemoteVersions.ToArray(), string.Empty);
                }

                // Entries are kept unique by display name. When several library managers reference
                // a library, the first one processed wins.
                if (updateInfo != null && !updateList.Any(info => info.DisplayName == updateInfo.DisplayName))
                    updateList.Add(updateInfo);
            }

        }
        /// <summary>
        /// Returns an empty array when the project has no library managers. Otherwise returns one
        /// entry per distinct library with newer versions or a replacement, which may still be
        /// empty.
        /// </summary>
        internal ICollection<UpdateInformation> GetLibraries()
        {
            var updateList = new LList<UpdateInformation>();
            var projectLibManList = GetLibManObjectList();
            if (projectLibManList.Count == 0)
                return Array.Empty<UpdateInformation>();

            // Fetched once and shared by all library managers.
            var allLibraries = APEnvironment.ManagedLibraryMgr.GetAllLibraries(true); 

            foreach (ILibManObject lmo in projectLibManList)
            {
                var candidates = GetCandidateLibraries(lmo);
                AddLibraryCandidatesToUpdateList(allLibraries, lmo, candidates, updateList);
            }


            return updateList;
        }

        internal IEnumerable<ILibManItem> GetCandidateLibraries(ILibManObject lmo)
        {
            var candidates = new LHashSet<ILibManItem>();

            var defaultItems = lmo.GetAllLibraries(false);
            if (defaultItems != null)
            {
                foreach (ILibManItem libManItem in defaultItems)
                {
                    candidates.Add(libManItem);
                }
            }

            //redirections that are also known as hard replacements need to be added here as well
            //however we cannot add a IPlaceholder LMI directly, as there is no way of constructing a unambiguous IPlaceholderLibManItem
            //instead we add our own class "RedirectedPlaceholderItem" to show that this lib used to be a placeholder
            //once we run the library version update with a RedirectedPlaceholderItem, it will be replaced by a placeholder
            var libMan5 = lmo as ILibManObject5;
            // Only ILibManObject5 exposes placeholder redirections; other managers contribute only
            // their direct libraries.
            if (libMan5 != null)
            {
                //obtain the list of redirections via placeholder redirection service
                foreach (string phResolution in libMan5.PlaceholderRedirection.GetRedirectedPlaceholderNames())
                {
                    ILibManItem redirectItem = new RedirectedPlaceholderItem(phResolution, libMan5.PlaceholderRedirection.GetRedirectedPlaceholderResolution(phResolution));
                    candidates.Add(redirectItem);
                }
            }

            return candidates;
        }

        /// <summary>
        /// Gets a list of LibManObjects for a project.
        /// 
        /// LibMans without a parent object are only included if requested.
        /// </summary>
        /// <returns>LMOs of the project</returns>
        internal ICollection<ILibManObject> GetLibManObjectList(bool bIncludePoolLibMan = true)
        {
            var lmoList = new LList<ILibManObject>();
            var currentProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            var allObjects = APEnvironment.ObjectMgr.GetAllObjects(currentProjectHandle);
            foreach (Guid guid in allObjects)
            {
                IMetaObjectStub meta = APEnvironment.ObjectMgr.GetMetaObjectStub(currentProjectHandle, guid);
                if (typeof(ILibManObject).IsAssignableFrom(meta.ObjectType))
                {
                    // Objects that fail to load are left out of the list without an error.
                    try
                    {
                        IMetaObject metaLmo = APEnvironment.ObjectMgr.GetObjectToRead(currentProjectHandle, guid);
                        // A library manager without a parent object counts as the pool one.
                        bool bIsInPool = (Guid.Empty == metaLmo.ParentObjectGuid);
                        // Managers with a parent are always included; the pool manager is included
                        // only when bIncludePoolLibMan is set.
                        if (bIsInPool ? bIncludePoolLibMan : true)
                        {
                            var lmo = metaLmo.Object as ILibManObject;
                            lmoList.Add(lmo);
                        }
                    }
                    catch { }
                }
            }

            return lmoList;
        }
    }
}
