/*
 * Supplies device-side license data. It accepts only contexts whose target is a device. It lists
 * the dongle containers that a connected runtime reports, and lists each container's licenses as
 * DeviceLicenseInfoWrapper objects. Both lists are iterators, so the device is contacted only when
 * they are enumerated.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Specialized.DeviceSecurity;
using System.Collections.Generic;
using PELTELOR.ElreVia.LicenseManagement;
using PELTELOR.ElreVia.Utilities;
using System.Runtime.CompilerServices;
using GuidT = System.Guid;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    [TypeGuid("{2786310C-E821-4623-8F02-2CC8DB30B5A1}")]
    class DeviceLicenseProvider : ILicenseProvider
    {
        /// <summary>
        /// Replaced by the map that GetDongleInformation returns each time GetAllContainer is
        /// enumerated.
        /// </summary>
        IDictionary<ILicenseContainer, HashSet<uint>> _donglesToFirmCodes = new LDictionary<ILicenseContainer, HashSet<uint>>();

        public bool AcceptsTarget(ILicenseContext context)
        {
            if ((context == null))
                return false;
            return context.Target == LicenseTarget.Device;
        }

        public IEnumerable<ILicenseContainer> GetAllContainer(ILicenseContext context)
        {
            // A device without IOnlineDevice5 yields no containers instead of throwing.
            if (!(context.OnlineDevice is IOnlineDevice5))
                yield break;
            using (RTSCommunicationManager cm = new RTSCommunicationManager((IOnlineDevice5)context.OnlineDevice))
            {
                var list = AutomaticRuntimeLicenseActivationPerformer.GetDongleInformation(cm, context, out _donglesToFirmCodes);
                foreach (var dongle in list)
                    yield return dongle;
            }
        }

        public IEnumerable<ILicenseInfo> GetAllLicenses(ILicenseContext context, ILicenseContainer container)
        {
            // The cast is unchecked, so the context must hold an IOnlineDevice5. The connection
            // manager is disposed when enumeration ends or is abandoned.
            using (RTSCommunicationManager cm = new RTSCommunicationManager((IOnlineDevice5)context.OnlineDevice))
            {
                var list = cm.ReadLicenses(container.Handle, out bool _);
                foreach (LicenseItem item in list)
                    yield return new DeviceLicenseInfoWrapper(item);
            }
        }
    }
}
