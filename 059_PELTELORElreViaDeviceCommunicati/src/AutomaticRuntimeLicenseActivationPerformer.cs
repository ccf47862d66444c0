/*
 * Activates licenses from a ticket onto a license container of an online device, and can list that
 * device's containers. ActivateLicense checks its arguments, picks a container through
 * GetDongleInformation, keeps the ticket's activatable licenses whose names match, removes firm
 * code 6000437 from that container's firm-code set, and packs the results into a
 * TicketActivationDetails. ActivateRegularTicket then reads a context file from the device and
 * sends its content to the server manager. It applies each returned update file to the container,
 * tries a confirmation, and deletes the temporary files in its finally block. The
 * dongleToFirmCodes dictionary filled during container lookup is shared state: the removal step
 * changes it in place, and the details object reads it afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.CodeMeter;
using PELTELOR.ElreVia.CodeMeter.Communication554;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.LicenseManagement;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    /// <summary>
    /// Holds no fields; each public call builds its own runtime-system and server communication
    /// managers from its arguments.
    /// </summary>
    [TypeGuid("{7F313A53-17A3-4F7F-A62A-E1F756523F38}")]
    internal class AutomaticRuntimeLicenseActivationPerformer : ILicenseActivationPerformer2
    {
        #region [ILicenseActivationPerformer2] members

        /// <summary>
        /// Passing a null identifier makes the container lookup fall back to the first eligible
        /// container on the device.
        /// </summary>
        public void ActivateLicense(IOnlineDevice5 onlineDevice, string stTicket, string stUrl, params string[] licenseNames)
        {
            this.ActivateLicense(onlineDevice, null, stTicket, stUrl, licenseNames);
        }

        public void ActivateLicense(IOnlineDevice5 onlineDevice, ILicenseContainerIdentifier licenseContainerIdentifier, string stTicket, string stUrl, params string[] licenseNames)
        {
            // A null device or an empty ticket throws, but an empty URL is replaced by
            // LicenseHelper.DefaultLicenseServer instead of being rejected.
            if (onlineDevice == null)
                throw new ArgumentException(nameof(onlineDevice));

            if (string.IsNullOrEmpty(stTicket))
                throw new ArgumentException(nameof(stTicket));

            if (string.IsNullOrEmpty(stUrl))
                stUrl = LicenseHelper.DefaultLicenseServer;

            RTSCommunicationManager rtsCommunicationManager = new RTSCommunicationManager(onlineDevice);
            // Its constructor also initializes CodeMeterWebCommunicationManager554 with this URL,
            // so it must exist before GetTicketInformation is called below.
            CmCommunicationManager cmCommunicationManager = new CmCommunicationManager(stUrl);

            IDictionary<ILicenseContainer, HashSet<uint>> dongleToFirmCodes;
            // Must run before the name filtering because it fills dongleToFirmCodes, which the
            // removal step and the details object read; it throws when no container qualifies.
            ILicenseContainer containerItem = ActivateLicense_GetContainer(onlineDevice, licenseContainerIdentifier, rtsCommunicationManager, out dongleToFirmCodes);

            IDictionary<string, uint> licenseNameToLicenseIds = new LDictionary<string, uint>();
            ITicketInformation ticketInformation = cmCommunicationManager.GetTicketInformation(stTicket);
            IEnumerable<ITicketLicense> canBeActivatedLicenses = ticketInformation.TicketLicenses.Where(p => p.CanBeActivated);

            if (!canBeActivatedLicenses.Any())
                throw new InvalidOperationException("No open license found.");

            // Example: with activatable ticket licenses A and B and licenseNames {"a"}, only A is
            // mapped, because matching ignores case; with no names, both are mapped. Ticket
            // licenses that share a name keep the id of the last one, because the indexer
            // overwrites.
            foreach (ITicketLicense license in canBeActivatedLicenses)
            {
                // if no licenseName is specified all licenses of the ticket are used, else only the council of licenseNames and the ticket licenses are used
                if (licenseNames == null || !licenseNames.Any())
                {
                    licenseNameToLicenseIds[license.Name] = license.TicketLicenseId2;
                }
                else if (licenseNames.Any(s => s.Equals(license.Name, StringComparison.InvariantCultureIgnoreCase)))
                {
                    licenseNameToLicenseIds[license.Name] = license.TicketLicenseId2;
                }
            }

            // Reached when the given names match no activatable ticket license.
            if (!licenseNameToLicenseIds.Any())
                throw new InvalidOperationException("No license found for activation.");

            // Changes the shared HashSet in place, so the FirmCodes assigned below no longer holds
            // that code.
            ActivateLicense_RemoveUfc(dongleToFirmCodes, containerItem);

            var ticketActivationDetails = new TicketActivationDetails
            {
                ContainerHandle = containerItem.Handle,
                TicketId = stTicket,
                LicenseIds2 = licenseNameToLicenseIds.Values,
                FirmCodes = dongleToFirmCodes[containerItem],
                ActIdToFirmCodes = ticketInformation.CmActIdToFirmCodes,
                ContainerSerial = containerItem.SerialNumber
            };

            // This overload takes no device or container, so no license backup is written.
            ActivateRegularTicket(ticketActivationDetails, rtsCommunicationManager, cmCommunicationManager);
        }

        /// <summary>
        /// The ScriptingLicensingContext reports LicenseContainer.None, so hard and soft dongles
        /// are both eligible. With an identifier, both Handle and SerialNumber must match.
        /// </summary>
        private static ILicenseContainer ActivateLicense_GetContainer(IOnlineDevice5 onlineDevice, ILicenseContainerIdentifier licenseContainerIdentifier, RTSCommunicationManager rtsCommunicationManager, out IDictionary<ILicenseContainer, HashSet<uint>> dongleToFirmCodes)
        {
            var context = new ScriptingLicensingContext(onlineDevice);
            var dongleItems = GetDongleInformation(rtsCommunicationManager, context, out dongleToFirmCodes);

            var containerItem = licenseContainerIdentifier != null ? 
                dongleItems.FirstOrDefault(lc => lc.Handle == licenseContainerIdentifier.Handle && lc.SerialNumber == licenseContainerIdentifier.SerialNumber) : 
                dongleItems.FirstOrDefault();

            return containerItem ?? throw new InvalidOperationException("No dongle found.");
        }

        /// <summary>
        /// Does nothing when the dictionary is null, the container has no entry, or its set lacks
        /// the code.
        /// </summary>
        internal static void ActivateLicense_RemoveUfc(IDictionary<ILicenseContainer, HashSet<uint>> dongleToFirmCodes, ILicenseContainer containerItem)
        {
            // Remove the specialized firm code for building the machine code if it exists
            if (dongleToFirmCodes != null && dongleToFirmCodes.ContainsKey(containerItem) && dongleToFirmCodes[containerItem].Contains(6000437U))
            {
                dongleToFirmCodes[containerItem].Remove(6000437U);
            }
        }

        /// <summary>
        /// Activates the ticket with it's TicketID stored in <see cref="TicketActivationDetails.TicketId" />.
        /// </summary>
        /// <param name="details">The activation details.</param>
        /// <param name="rtsCm">The run-time system communication manager.</param>
        /// <param name="cm">The code meter communication manager.</param>
        internal static void ActivateRegularTicket(TicketActivationDetails details, RTSCommunicationManager rtsCm, CmCommunicationManager cm)
        {
            // Declared outside the try so the finally block can delete whatever was created before
            // a later step threw.
            string stContextFilename = null;
            IList<string> contextUpdateFiles = null;
            try
            {
                // Writes the container's context for the given firm codes to a file. When the
                // second out value is not null, it replaces details.FirmCodes as the firm codes
                // sent to the server.
                stContextFilename = rtsCm.CreateContextFile(details.ContainerHandle, details.FirmCodes, out bool _, out IEnumerable<uint> ufcCmActIdFirmCodes);
                if (!string.IsNullOrEmpty(stContextFilename))
                {
                    // The ASCII text of the context is what the server receives as the remote
                    // context.
                    string stContent = AuthFile.ReadAllText(stContextFilename, System.Text.Encoding.ASCII);

                    if (ufcCmActIdFirmCodes == null)
                    {
                        ufcCmActIdFirmCodes = details.FirmCodes;
                    }

                    // The path depends on which id list is set. LicenseIds2, which ActivateLicense
                    // always fills, uses the uint overload together with ActIdToFirmCodes.
                    // LicenseIds uses the int overload. With neither, the id-less overload stops
                    // at the first firm code that succeeds.
                    if (details.LicenseIds2 != null)
                    {
                        cm.CreateContextUpdateFile(details.TicketId, ufcCmActIdFirmCodes, details.LicenseIds2, stContent, details.ActIdToFirmCodes, out contextUpdateFiles);
                    }
                    else if (details.LicenseIds != null)
                    {
                        // this should not be executed, because it's an old activation which doesn't support it anymore
                        cm.CreateContextUpdateFile(details.TicketId, ufcCmActIdFirmCodes, details.LicenseIds, stContent, out contextUpdateFiles);
                    }
                    else
                    {
                        cm.CreateContextUpdateFile(details.TicketId, new HashSet<uint>(ufcCmActIdFirmCodes), stContent, out contextUpdateFiles);
                    }

                    if (contextUpdateFiles != null)
                    {
                        foreach (string stUpdateFilename in contextUpdateFiles)
                        {
                            // An exception here leaves the loop and skips confirmation, but the
                            // finally block still deletes every file.
                            rtsCm.ActivateUpdatedContextFile(stUpdateFilename, details.ContainerHandle, out _);
                        }

                        ConfirmLicenseActivationOnUFCContainer(details, rtsCm, cm, ufcCmActIdFirmCodes);
                    }
                }
            }
            finally
            {
                ActiveRegularTicket_CleanUp(stContextFilename, contextUpdateFiles);
            }
        }

        /// <summary>
        /// The catch-all keeps a failed confirmation from failing an activation that has already
        /// been applied. The context is read again after the updates, so the server receives the
        /// container's updated state.
        /// </summary>
        private static void ConfirmLicenseActivationOnUFCContainer(TicketActivationDetails details, RTSCommunicationManager rtsCm, CmCommunicationManager cm, IEnumerable<uint> rtsFirmCodes)
        {
            string containerContext = null;

            try
            {
                //Check if the container serial starts with 130- indicating that it is a ufc containter if yes then the context should be confirmed
                //Only those licenses which are going to activate UFC, we need to confirmed.
                if (details.ContainerSerial.StartsWith("130-", StringComparison.InvariantCultureIgnoreCase) ||
                    details.ContainerSerial.StartsWith("3-", StringComparison.InvariantCultureIgnoreCase))
                {
                    // Serials without these prefixes get no confirmation, and the server is
                    // contacted only when LicenseIds2 is set.
                    containerContext = rtsCm.CreateContextFile(details.ContainerHandle, rtsFirmCodes, out var _, out var _);
                    if (!string.IsNullOrEmpty(containerContext) && details.LicenseIds2 != null)
                    {
                        string stContent = AuthFile.ReadAllText(containerContext, System.Text.Encoding.ASCII);
                        cm.Confirm(details.TicketId, details.ContainerSerial, stContent);
                    }

                    // This method owns the fresh context file and deletes it itself, because
                    // ActiveRegularTicket_CleanUp only knows the first context file.
                    if (AuthFile.Exists(containerContext))
                    {
                        AuthFile.Delete(containerContext);
                    }
                }
            }
            catch
            {
                // try to confirm but do not do harm if it fails
            }
        }

        /// <summary>
        /// Follows the same flow as the overload above, with two differences. A failure to apply
        /// one update file is swallowed, so the remaining files are still tried. When container is
        /// not null, each update file is also backed up.
        /// </summary>
        internal static void ActivateRegularTicket(TicketActivationDetails details, RTSCommunicationManager rtsCm, CmCommunicationManager cm, IOnlineDevice device, ILicenseContainer container)
        {
            string stContextFilename = null;
            IList<string> contextUpdateFiles = null;
            try
            {
                stContextFilename = rtsCm.CreateContextFile(details.ContainerHandle, details.FirmCodes, out bool _, out var ufcCmActIdFirmCodes);
                if (!string.IsNullOrEmpty(stContextFilename))
                {
                    string stContent = AuthFile.ReadAllText(stContextFilename, System.Text.Encoding.ASCII);

                    if (ufcCmActIdFirmCodes == null)
                    {
                        ufcCmActIdFirmCodes = details.FirmCodes;
                    }

                    if (details.LicenseIds2 != null)
                    {
                        cm.CreateContextUpdateFile(details.TicketId, ufcCmActIdFirmCodes, details.LicenseIds2, stContent, details.ActIdToFirmCodes, out contextUpdateFiles);
                    }
                    else if (details.LicenseIds != null)
                    {
                        // this should not be executed, because it's an old activation which doesn't support it anymore
                        cm.CreateContextUpdateFile(details.TicketId, ufcCmActIdFirmCodes, details.LicenseIds, stContent, out contextUpdateFiles);
                    }
                    else
                    {
                        cm.CreateContextUpdateFile(details.TicketId, new HashSet<uint>(ufcCmActIdFirmCodes), stContent, out contextUpdateFiles);
                    }

                    if (contextUpdateFiles != null)
                    {
                        foreach (string stUpdateFilename in contextUpdateFiles)
                        {
                            try
                            {
                                rtsCm.ActivateUpdatedContextFile(stUpdateFilename, details.ContainerHandle, out bool _);
                            }
                            catch
                            {
                                // Try to backup the license even if we failed to update the dongle: 
                                // A local operation must have probably been set to be able to activate the license remotely. 
                                // As we can't take a look at the license locations in the target for our dongle, we don't know 
                                // if the activation succeeded - so just try to back up the license in any case.
                            }

                            if (container != null)
                            {
                                // Must happen inside the loop, before the finally block deletes
                                // the update files.
                                container.CreateLicenseBackup(stUpdateFilename, details.TicketId, device);
                            }
                        }

                        ConfirmLicenseActivationOnUFCContainer(details, rtsCm, cm, ufcCmActIdFirmCodes);
                    }
                }
            }
            finally
            {
                ActiveRegularTicket_CleanUp(stContextFilename, contextUpdateFiles);
            }
        }

        /// <summary>
        /// The catch-all keeps cleanup errors from replacing an exception thrown in the caller's
        /// try block. Update files are deleted before the context file, and an error stops any
        /// deletions still pending.
        /// </summary>
        private static void ActiveRegularTicket_CleanUp(string stContextFilename, IList<string> contextUpdateFiles)
        {
            // always delete temporary context update and context data files also in error cases
            try
            {
                if (contextUpdateFiles != null)
                {
                    foreach (string stUpdateFilename in contextUpdateFiles)
                    {
                        if (AuthFile.Exists(stUpdateFilename))
                        {
                            AuthFile.Delete(stUpdateFilename);
                        }
                    }
                }

                if (!string.IsNullOrEmpty(stContextFilename) && AuthFile.Exists(stContextFilename))
                {
                    AuthFile.Delete(stContextFilename);
                }
            }
            catch
            {
                // no MessageBox should be displayed
            }
        }

        /// <summary>
        /// Filters dongles by context.Container. HardContainer keeps hard dongles, None or a null
        /// context keeps all of them, and SoftContainer or any other value keeps the rest. For each
        /// kept dongle it collects the firm codes of its licenses. A dongle holding a license with
        /// product code 13 and firm code 5000304 or 6000437 is left out of the returned list. A
        /// failed or empty dongle read returns an empty list.
        /// </summary>
        internal static IList<ILicenseContainer> GetDongleInformation(RTSCommunicationManager rtsCommunicationManager, ILicenseContext context, out IDictionary<ILicenseContainer, HashSet<uint>> dongleToFirmCodes)
        {
            var dongleItems = rtsCommunicationManager.ReadListOfDongles(out bool bOk);
            IList<ILicenseContainer> dongles = new LList<ILicenseContainer>();
            // Always assigned a fresh dictionary, so callers get an empty one when nothing is
            // found.
            dongleToFirmCodes = new LDictionary<ILicenseContainer, HashSet<uint>>();

            Func<DongleItem, bool> whereSelector;

            if (context != null)
            {
                switch (context.Container)
                {
                    case LicenseContainer.HardContainer:
                        whereSelector = container => container.IsHardDongle(out bool _);
                        break;
                    case LicenseContainer.None:
                        whereSelector = container => true;
                        break;
                    case LicenseContainer.SoftContainer:
                    default:
                        whereSelector = container => !container.IsHardDongle(out bool _);
                        break;
                }
            }
            else
            {
                whereSelector = (container => true);
            }

            if (bOk && dongleItems != null && dongleItems.Any())
            {
                foreach (DongleItem dongle in dongleItems.Where(whereSelector))
                {
                    ILicenseContainer l = new DeviceLicenseContainer(dongle, context.OnlineDevice as IOnlineDevice5);
                    bool bUfcExists = false;
                    // bOk is reused here, but the result is judged only by whether the list is
                    // null or empty.
                    IList<LicenseItem> licenseItems = rtsCommunicationManager.ReadLicenses(l.Handle, out bOk);
                    if (licenseItems != null && licenseItems.Count > 0)
                    {
                        foreach (LicenseItem licenseItem in licenseItems)
                        {
                            // Example: licenses with firm codes 10 and 20, then product code 13
                            // with firm code 5000304. The set {10, 20} is recorded, the loop
                            // breaks, and the dongle is not returned, though its dictionary entry
                            // stays.
                            if (licenseItem.ProductCode == 13U && (licenseItem.FirmCode == 5000304U || licenseItem.FirmCode == 6000437U))
                            {
                                bUfcExists = true;
                                break;
                            }

                            if (dongleToFirmCodes.TryGetValue(l, out var firmCodes))
                            {
                                firmCodes.Add(licenseItem.FirmCode);
                            }
                            else
                            {
                                firmCodes = new HashSet<uint>();
                                firmCodes.Add(licenseItem.FirmCode);
                                dongleToFirmCodes[l] = firmCodes;
                            }
                        }
                    }
                    else
                    {
                        // A dongle without licenses gets an empty set, so a later lookup by this
                        // container finds an entry.
                        dongleToFirmCodes[l] = new HashSet<uint>();
                    }

                    if (!bUfcExists)
                    {
                        dongles.Add(l);
                    }
                }
            }

            return dongles;
        }

        /// <summary>
        /// Returns the device's dongles as read, with no type filter and no exclusion.
        /// bDeviceAvailable is the read's success flag.
        /// </summary>
        public IEnumerable<ILicenseContainerIdentifier> GetAllLicenseContainers(IOnlineDevice5 onlineDevice, out bool bDeviceAvailable)
        {
            var runtimeCommunicationManager = new RTSCommunicationManager(onlineDevice);
            return runtimeCommunicationManager.ReadListOfDongles(out bDeviceAvailable);
        }

        #endregion [ILicenseActivationPerformer2] members

        /// <summary>
        /// Context used by automatic activation: no container-type filter, a runtime target, and a
        /// required non-null device.
        /// </summary>
        private class ScriptingLicensingContext : ILicenseContext
        {
            public ScriptingLicensingContext(IOnlineDevice5 device)
            {
                OnlineDevice = device ?? throw new ArgumentNullException(nameof(device));
            }

            public LicenseContainer Container => LicenseContainer.None;

            /// <summary>
            /// Stored as IOnlineDevice; GetDongleInformation casts it back to IOnlineDevice5 with
            /// as.
            /// </summary>
            public IOnlineDevice OnlineDevice { get; private set; }

            public LicenseTarget Target => LicenseTarget.Runtime;
        }
    }

    /// <summary>
    /// Encapsulation of informations needed for activation of one ticket.
    /// </summary>
    internal class TicketActivationDetails
    {
        /// <summary>
        /// Handle of license container item.
        /// </summary>
        internal long ContainerHandle
        {
            get;
            set;
        }

        /// <summary>
        /// Id of ticket to activate.
        /// </summary>
        internal string TicketId
        {
            get;
            set;
        }

        /// <summary>
        /// License Ids of LicenseContents within the ticket.
        /// </summary>
        internal IEnumerable<int> LicenseIds
        {
            // ActivateLicense never sets this, so it stays null on that path.
            get;
            set;
        }

        /// <summary>
        /// License Ids of LicenseContents within the ticket. In this list all license ids are mapped for use firm codes.
        /// </summary>
        internal IEnumerable<uint> LicenseIds2
        {
            get;
            set;
        }

        /// <summary>
        /// Firm codes of dongle.
        /// </summary>
        internal IEnumerable<uint> FirmCodes
        {
            get;
            set;
        }

        /// <summary>
        /// Serial number of dongle.
        /// </summary>
        internal string ContainerSerial
        {
            get;
            set;
        }


        /// <summary>
        /// Taken from the ticket information's CmActIdToFirmCodes and sent to the server only on
        /// the LicenseIds2 path.
        /// </summary>
        internal IDictionary<string, IEnumerable<uint>> ActIdToFirmCodes
        {
            get;
            set;
        }
    }
}
