/*
 * Makes sure a library manager object holds the libraries that components ask for, removes them
 * again, and reports placeholder resolutions that are older than required. EnsureLibrariesLoaded
 * and AddLibrary filter the requests first with DetermineLibrariesToAdd. That check walks the
 * manager's items, compares names and exact versions, and pins every request already found in the
 * project. AddLibrariesToLibMan then loads only what is missing. Pinning is a side effect that
 * later blocks RemoveLibrary from unloading those libraries. Version strings are parsed from
 * display names and compared as System.Version values.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.DebugTrace;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManager;

namespace PELTELOR.ElreVia.LibManObject
{
    internal class LibManObjectFacade : ILibManObjectFacade
    {
        /// <summary>
        /// Negative parts become 0 because the System.Version constructor rejects negative
        /// components. For example, -1 becomes 0.
        /// </summary>
        private int GetVersionPart(int iPart)
        {
            if (0 > iPart)
            {
                return 0;
            }

            return iPart;
        }

        /// <summary>
        /// Title and company come from the parsed display name. A version that is not exact maps to
        /// 0.0 instead of failing.
        /// </summary>
        private Version GetVersion(string stDisplayName, out string stTitle, out string stCompany)
        {
            ILibraryVersion version;
            InternalDisplayNameParser.ParseDisplayName(stDisplayName, out stTitle, out version, out stCompany);

            if (!(version is ExactVersion libraryVersion))
            {
                return new Version();
            }

            return new Version(GetVersionPart(libraryVersion.Major), GetVersionPart(libraryVersion.Minor), GetVersionPart(libraryVersion.Build), GetVersionPart(libraryVersion.Revision));
        }

        private bool IsEqualOrNewerVersion(string stDisplayNameLibManItem, string stDisplayNameRequired, out Version versionLibManItem, out Version versionRequired)
        {
            string stTitle;
            string stCompany;

            versionLibManItem = GetVersion(stDisplayNameLibManItem, out stTitle, out stCompany);
            versionRequired = GetVersion(stDisplayNameRequired, out stTitle, out stCompany);

            if ((null == versionLibManItem) || (null == versionRequired))
            {
                return false;
            }

            return versionRequired <= versionLibManItem;
        }

        /// <summary>
        /// The match uses title and company only, ignoring version. The parsed versions are handed
        /// back so the caller can tell whether the item is older.
        /// </summary>
        private bool IsSameLibrary(ILibManItem lmi, IRequiredPlaceholderLibrary requiredPlaceholderLibrary, out string stTitleLibManItem, out Version versionLibManItem, out Version versionRequired)
        {
            string stCompanyLibManItem;
            versionLibManItem = GetVersion(lmi.Name, out stTitleLibManItem, out stCompanyLibManItem);

            string stTitleRequired, stCompanyRequired;
            versionRequired = GetVersion(requiredPlaceholderLibrary.DefaultResolution, out stTitleRequired, out stCompanyRequired);

            if ((null == versionLibManItem) || (null == versionRequired) || (null == stTitleLibManItem) || (null == stCompanyLibManItem))
            {
                return false;
            }

            return stTitleLibManItem.Equals(stTitleRequired) && stCompanyLibManItem.Equals(stCompanyRequired);
        }

        /// <summary>
        /// Reports only an item whose placeholder name equals the request's placeholder and whose
        /// effective resolution exists but is older than the default resolution. The out flag tells
        /// the caller a matching placeholder item was found, so it can stop scanning.
        /// </summary>
        private ITooOldPlaceholderResolution CheckTooOldPlaceholderResolution(RequiredLibrary requiredLib, ILibManItem lmi, ILibManObject libManObject, out bool bMatchesPlaceholder)
        {
            ITooOldPlaceholderResolution tooOldPlaceholderResolution = null;
            var placeholderLibManItem = lmi as IPlaceholderLibManItem;
            var requiredPlaceholderLibrary = requiredLib as RequiredPlaceholderLibrary;
            bMatchesPlaceholder = (placeholderLibManItem != null) && (requiredPlaceholderLibrary != null) && (requiredPlaceholderLibrary.Placeholder == placeholderLibManItem.PlaceholderName);
            if (bMatchesPlaceholder)
            {
                // With no effective resolution, nothing is reported, but the request is still
                // pinned below.
                if (!string.IsNullOrEmpty(placeholderLibManItem.EffectiveResolution?.DisplayName))
                {
                    if (!IsEqualOrNewerVersion(placeholderLibManItem.EffectiveResolution?.DisplayName, requiredPlaceholderLibrary.DefaultResolution, out var versionInUse, out var versionRequired))
                    {
                        tooOldPlaceholderResolution = new TooOldPlaceholderResolution(placeholderLibManItem.PlaceholderName, versionInUse, versionRequired, lmi, libManObject.MetaObject.ObjectGuid);
                    }
                }

                // Any placeholder match pins the request, whether or not the version is new
                // enough.
                requiredLib.Pinned = true;
            }

            return tooOldPlaceholderResolution;
        }

        /// <summary>
        /// Keeps only requests not already met by an item of the manager object. As a side effect,
        /// requests that were found get pinned.
        /// </summary>
        private List<RequiredLibrary> DetermineLibrariesToAdd(IEnumerable<RequiredLibrary> requiredLibraries, ILibManObject libManObject)
        {
            var requiredLibrariesWithoutPacketsContainedInProject = new List<RequiredLibrary>();
            foreach (var requiredLibrary in requiredLibraries)
            {
                if (!ContainsRequiredLibrary(libManObject, requiredLibrary))
                {
                    requiredLibrariesWithoutPacketsContainedInProject.Add(requiredLibrary);
                }
            }

            return requiredLibrariesWithoutPacketsContainedInProject;
        }

        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high")]
        private bool ContainsRequiredLibrary(ILibManObject libManObject, RequiredLibrary requiredLib)
        {
            foreach (ILibManItem lmi in libManObject)
            {
                var bItemMatched = false;
                var placeholderLibManItem = lmi as IPlaceholderLibManItem;
                var requiredPlaceholderLibrary = requiredLib as RequiredPlaceholderLibrary;
                var requiredInterfaceLibrary = requiredLib as RequiredInterfaceLibrary;
                if (placeholderLibManItem != null && requiredPlaceholderLibrary != null && requiredPlaceholderLibrary.Placeholder == placeholderLibManItem.PlaceholderName)
                {
                    if (!string.IsNullOrEmpty(placeholderLibManItem.EffectiveResolution?.DisplayName))
                    {
                        bItemMatched = IsEqualOrNewerVersion(placeholderLibManItem.EffectiveResolution?.DisplayName, requiredPlaceholderLibrary.DefaultResolution, out _, out _);
                    }

                    requiredLib.Pinned = true;
                }
                else if (requiredInterfaceLibrary != null && requiredInterfaceLibrary.DisplayName == lmi.Name)
                {
                    bItemMatched = true;
                    requiredLib.Pinned = true;
                }
                else if (requiredPlaceholderLibrary != null && IsSameLibrary(lmi, requiredPlaceholderLibrary, out var stTitle, out var versionLibManItem, out var versionRequired) && (versionLibManItem < versionRequired))
                {
                    APEnvironment.MessageService.Information(string.Format(Strings.VersionTooOld_Error, stTitle, versionLibManItem, versionRequired), @"VersionTooOld_Error");
                }

                if (bItemMatched)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the application that owns the manager object, or Guid.Empty when none is found.
        /// </summary>
        private Guid DetermineApplicationObject(ILibManObject libManObject)
        {
            var application = libManObject.MetaObject.ObjectGuid;
            var applicationAsStub = APEnvironment.CreateObjectMgrUtilities()
                .FindOwningObject(libManObject.MetaObject.ProjectHandle, application,
                    typeof (IApplicationObject));
            if (applicationAsStub != null)
            {
                return applicationAsStub.ObjectGuid;
            }

            return Guid.Empty;
        }

        /// <summary>
        /// True when the placeholder resolves through the default resolver type for this project
        /// and application.
        /// </summary>
        private bool IsPlaceholderDefined(string stPlaceholder, int iProjectHandle, Guid gdApplication)
        {
            string stDefaultResolution;
            return APEnvironment.LibraryLoader.ResolvePlaceholderLibrary(
                iProjectHandle,
                gdApplication,
                stPlaceholder,
                null, false,
                APEnvironment.LibraryLoader.DefaultPlaceholderResolverTypeGuid,
                out stDefaultResolution,
                out _) != null;
        }

        private void AddLibrariesToLibMan(IEnumerable<RequiredLibrary> requiredLibrariesToAdd, ILibManObject libManObject)
        {
            // Returning early avoids the application lookup when every request is already present.
            if (!requiredLibrariesToAdd.Any())
            {
                return;
            }

            var application = DetermineApplicationObject(libManObject);
            // The handle comes from the primary project, not from the manager object's own project
            // handle.
            var projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

            foreach (var requiredLib in requiredLibrariesToAdd)
            {
                // Every load is flagged as coming from the required-library provider; LinkAll of
                // each request feeds into the load parameters.
                var parameters = ELoadLibraryParameters.CalledFromRequiredLibraryProvider
                    | LibraryLoader.CreateELoadLibraryParameters(true, requiredLib.LinkAll);

                if (requiredLib is RequiredPlaceholderLibrary rpl)
                {
                    APEnvironment.LibraryLoader.LoadPlaceholderLibraryInternal(rpl.Placeholder, rpl.DefaultResolution, projectHandle, application, Guid.Empty, parameters);
                    // After loading, if the parent device is installed and the placeholder still
                    // cannot be resolved, the default resolution is proposed for the unbound
                    // placeholder.
                    if (ProjectStructureHelper.IsDeviceInstalled(Common.GetParentDeviceObject(projectHandle, application)) && !IsPlaceholderDefined(rpl.Placeholder, projectHandle, application))
                    {
                        APEnvironment.LibraryLoader.ProposeUnboundPlaceholderResolution(projectHandle, application, rpl.Placeholder, rpl.DefaultResolution);
                    }
                }
                else if (requiredLib is RequiredInterfaceLibrary ril)
                {
                    APEnvironment.LibraryLoader.LoadLibraryInternal(ril.DisplayName, projectHandle, application, parameters);
                }
            }
        }

        public void EnsureLibrariesLoaded(IEnumerable<RequiredLibrary> requiredLibraries, ILibManObject libManObject)
        {
            var requiredLibrariesWithoutPacketsContainedInProject = DetermineLibrariesToAdd(requiredLibraries, libManObject);
            AddLibrariesToLibMan(requiredLibrariesWithoutPacketsContainedInProject, libManObject);
        }

        public void AddLibrary(IRequiredLibrary requiredLibrary, ILibManObject libManObject)
        {
            // The cast throws InvalidCastException if the caller passes an IRequiredLibrary that
            // is not a RequiredLibrary.
            var requiredLibsWithoutPacketsContainedInProject = DetermineLibrariesToAdd(new[] { (RequiredLibrary)requiredLibrary }, libManObject);
            AddLibrariesToLibMan(requiredLibsWithoutPacketsContainedInProject, libManObject);
        }

        public void RemoveLibrary(IRequiredLibrary requiredLibrary, ILibManObject libManObject)
        {
            // Pinned requests, which were found in the project during the filtering step, are
            // never unloaded; other IRequiredLibrary implementations are ignored.
            if (!(requiredLibrary is RequiredLibrary rlibrary) || rlibrary.Pinned)
            {
                return;
            }

            var application = DetermineApplicationObject(libManObject);
            if (requiredLibrary is RequiredPlaceholderLibrary requiredPlaceholderLibrary)
            {
                APEnvironment.LibraryLoader.UnloadSystemPlaceholderLibrary(requiredPlaceholderLibrary.Placeholder, libManObject.MetaObject.ProjectHandle, application, Guid.Empty);
            }
            else if (requiredLibrary is RequiredInterfaceLibrary requiredInterfaceLibrary)
            {
                APEnvironment.LibraryLoader.UnloadSystemLibrary(requiredInterfaceLibrary.DisplayName, libManObject.MetaObject.ProjectHandle, application);
            }
        }

        public IEnumerable<ITooOldPlaceholderResolution> CollectTooOldPlaceholderResolutions(IEnumerable<RequiredLibrary> requiredLibraries, ILibManObject libManObject)
        {
            var tooOldPlaceholderResolutions = new List<ITooOldPlaceholderResolution>();
            foreach (var requiredLib in requiredLibraries)
            {
                var bItemMatched = false;
                // Scanning stops at the first item whose placeholder matches the request, so each
                // request yields at most one report. Interface requests never match here and
                // produce none.
                for (int i = 0, count = libManObject.Count; (!bItemMatched) && (i < count); i++)
                {
                    var tooOldPlaceholderResolution = CheckTooOldPlaceholderResolution(requiredLib, libManObject[i], libManObject, out bItemMatched);
                    if (tooOldPlaceholderResolution != null)
                    {
                        tooOldPlaceholderResolutions.Add(tooOldPlaceholderResolution);
                    }
                }
            }

            return tooOldPlaceholderResolutions;
        }
    }
}
