using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>
    ///     Used to remove redirections for mandatory placeholders if a device is changed and the redirection is not mandatory any more, e.g.
    ///     because the new device supports the lib within its fw.
    /// </summary>
    public static class RedirectionsRemover
    {
        /// <param name="placeholdersBeforeDeviceChange"> 
        ///     Placeholders from before the device has been changed as Item1 = 'placeholder name' 
        ///     and Item2 = its resolution.
        /// </param>
        public static void RemoveRedirectionsIfRequired(IProject project,
            IList<Tuple<string, string>> placeholdersBeforeDeviceChange,
            Guid parentPlcForUpdatingDevice)
        {
            // Each entry pairs a placeholder name with its resolution, the same shape as the list
            // taken before the change.
            var placeholdersAfterDeviceChange = DeviceUpdateListener.GetAllPlaceholdersBelowDevice(project.Handle,parentPlcForUpdatingDevice);
            // Tuple equality compares both name and resolution, so a placeholder whose resolution
            // changed counts as added here and as removed below. Except also drops duplicate
            // entries.
            var addedPlaceholders = placeholdersAfterDeviceChange.Except(placeholdersBeforeDeviceChange).ToLList();
            // Removed entries keep their old resolution in Item2, which is later offered as the
            // proposal.
            var removedPlaceholders = placeholdersBeforeDeviceChange.Except(placeholdersAfterDeviceChange).ToLList();
            var allRelevantLibManGuids = MetaObjectSearchingService.GetAllLibMansOfDevice(project.Handle, parentPlcForUpdatingDevice);
            foreach (var libManGuid in allRelevantLibManGuids)
            {
                // Objects that are not ILibManObject5 are skipped, because the redirection and
                // library queries below need that interface.
                var libMan = ((IObjectManager) APEnvironment.ObjectMgr)
                    .GetObjectToRead(project.Handle, libManGuid).Object as ILibManObject5;
                if (libMan == null)
                    continue;
                // Clearing happens for every library manager of the device, so no redirection of a
                // newly added placeholder survives in any of them.
                foreach (var addedPlaceholder in addedPlaceholders)
                {
                    var placeholderName = addedPlaceholder.
                        Item1;
                    // get rid of any (maybe already existing) redirections
                    libMan.PlaceholderRedirection.SetRedirectedPlaceholderResolution(
                        placeholderName, null);

                }
                // At this point it is known that there are no placeholder-redirections for placeholders that were added in the new-device-version.
                // Now for removed placeholders there might be existing redirections that might still be valid. The following code
                // extracts them and proposes the redirections as unbound redirections so the user can quickly decide what to do.

                var currentlyReferencedPlaceholders = libMan.GetAllLibraries(true);
                //all the placholders that are needed by the current libs and because of the lib
                var mandatoryPlaceholderLibManItems = currentlyReferencedPlaceholders.OfType<IPlaceholderLibManItem>().Where(
                        // the libManItems that are mandatory (with #ifdef-handling)
                        lmi => !ExtendedLibManItemAttributes.CreateFromItem(lmi).Optional).Select(
                        // the placeholderNames of those libManItems
                        plmi => plmi.PlaceholderName);
                // Proposals are registered per application, so the application owning this library
                // manager is looked up once for its proposals.
                var appObjectGuid = ProjectStructureHelper.GetApplicationGuid(project.Handle, libManGuid);
                // All mandatory placeholders that were removed and have an existing redirection (those are stored as removed placeholders)
                // are proposed as unbound redirections.
                foreach (var plcRedirection in removedPlaceholders.Where(ph => mandatoryPlaceholderLibManItems.Any(mlmi => ph.Item1.Equals(mlmi, StringComparison.InvariantCultureIgnoreCase))))
                {                    
                    // Only removed placeholders still required by a non-optional library are
                    // proposed. The name match ignores case, and the user accepts or rejects each
                    // proposal.
                    ProposeUnboundPlaceholderResolutionStatic(project.Handle, appObjectGuid, plcRedirection.Item1, plcRedirection.Item2);
                }
            }
        }

        private static void ProposeUnboundPlaceholderResolutionStatic(int projectHandle, Guid appObjectGuid, string placeholderName, string proposedResolution)
        {
            APEnvironment.UnboundPlaceholderService.ProposeUnboundPlaceholderResolution(projectHandle, appObjectGuid, placeholderName, proposedResolution);

        }
    }

}
