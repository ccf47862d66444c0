/*
 * Finds licence containers on the configured licence servers for the host-only target and reads
 * their licences. GetAllContainer asks each server's CodeMeter subsystem for its dongles. It
 * yields one container per dongle, or a single unreachable one when no list comes back.
 * IsPatchProtectionDongle runs on that path and caches each dongle's licences in
 * _licensesToContainer. GetAllLicenses therefore finds a container's licences only after the
 * containers have been enumerated.
 */
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.CodeMeter;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LicenseManagement;
// The licence manager's licences; the dongle part (470) holds an ILicenseInfo too.
using ILicenseInfo = PELTELOR.ElreVia.LicenseManagement.ILicenseInfo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace LicenseManager
{
    [TypeGuid("12E6DF57-6F0A-42DD-B7DE-1A96ADBF8F2A")]
    public class ServerLicenseProvider : BaseLicenseProvider, ILicenseProvider
    {
        public bool AcceptsTarget(ILicenseContext context)
        {
            return context.Target == LicenseTarget.hostOnly;
        }

        /// <summary>
        /// This is a deferred iterator, so the cache is cleared only when enumeration starts. Each
        /// new enumeration empties the cache before refilling it, and stopping early leaves only
        /// the dongles reached so far.
        /// </summary>
        public IEnumerable<ILicenseContainer> GetAllContainer(ILicenseContext context)
        {
            _licensesToContainer.Clear();

            var allowedRemoteIpAddresses = OptionsHelper.ActiveLicenseServer.ToList();
            
            foreach (var ip in allowedRemoteIpAddresses)
            {
                IPAddress ipAddr;
                if(!IPAddress.TryParse(ip, out ipAddr))
                    continue;

                var dongles = GetDonglesFromSubSystem(ipAddr);
                // Null means the server gave no dongle list, so one unreachable container without
                // a dongle stands for that address.
                if(dongles == null)
                {
                    yield return new ServerLicenseContainer(ipAddr, null) { IsReachable = false };
                    continue;
                }

                foreach (var d in dongles)
                {
                    // This call also caches the dongle's licences, even for dongles that are then
                    // skipped. The same serial and address appearing twice in one pass makes
                    // Dictionary.Add throw.
                    if(IsPatchProtectionDongle(d))
                        continue;

                    yield return new ServerLicenseContainer(ipAddr, d);
                }
            }
        }

        /// <summary>
        /// Returns null instead of throwing for CodeMeter error codes 101, 111 and 231, and any
        /// other CodeMeterException is rethrown unchanged. An empty array passes through as empty,
        /// so the caller yields nothing for that address.
        /// </summary>
        private CodeMeterDongleInfo[] GetDonglesFromSubSystem(IPAddress ipAddress)
        {
            CodeMeterDongleInfo[] result = null;
            try
            {
                using (var subSystem = new CodeMeterSubSystem(ipAddress, true))
                {
                    result = subSystem.GetConnectedDongles();
                }
            }
            catch (CodeMeterException ex)
            {
                var ignoreException = ex.ErrorCode == 101
                                        || ex.ErrorCode == 111
                                        || ex.ErrorCode == 231;

                if (!ignoreException)
                    throw;
            }

            return result;
        }

        public IEnumerable<ILicenseInfo> GetAllLicenses(ILicenseContext context, ILicenseContainer container)
        {
            var requiredLicenses = new List<RequiredLicenseInfo>();
            BaseLicenseProvider.CollectRequiredPlugInLicenses(requiredLicenses);
            BaseLicenseProvider.CollectRequiredLibraryLicenses(requiredLicenses);

            try
            {
                var allLicenses = new List<ILicenseInfo>();
                if (container is ServerLicenseContainer serverContainer && serverContainer.IsReachable)
                {
                    // This key must match one stored by IsPatchProtectionDongle. A missing key
                    // throws KeyNotFoundException, which the catch below turns into an error
                    // message and a null result.
                    var licenses = _licensesToContainer[UniqueDongleName(serverContainer)];
                    if (licenses != null && licenses.Any())
                    {
                        IEnumerable<CodeMeterLicenseInfo> availableLicensesWithFirmCodes = GetLicensesWithValidFirmCodes(licenses);

                        // The AllowNetwork test ignores the licence itself. If any required
                        // licence allows network use, every firm-code-valid licence except
                        // patch-protection ones is kept, otherwise none is. When nothing is
                        // required, no firm-code filter applies.
                        if (requiredLicenses.Any())
                        {
                            allLicenses.AddRange(availableLicensesWithFirmCodes
                                .Where(licenseWithFirmCode => !IsPatchProtectionLicense(licenseWithFirmCode))
                                .Where(licenseWithFirmCode => requiredLicenses.Any(requiredLicense => requiredLicense.AllowNetwork))
                                .Select(licenseWithFirmCode => new LicenseInfoWrapper(licenseWithFirmCode)));
                        }
                        else
                        {
                            allLicenses.AddRange(licenses
                                .Where(availableLicense => !IsPatchProtectionLicense(availableLicense))
                                .Select(availableLicense => new LicenseInfoWrapper(availableLicense)));
                        }
                    }
                }

                CheckRequiredLicenses(requiredLicenses, allLicenses);
                return allLicenses;
            }
            catch (Exception ex)
            {
                var codemeterException = ex as CodeMeterException;
                // Only error code 201 reaches the caller. Other failures are reported and answered
                // with null, not an empty list.
                if (codemeterException?.ErrorCode == 201)
                    throw;

                APEnvironment.MessageService.Error(ex.Message, "ExceptionOnGetAllLicenses");
                return null;
            }
        }

        /// <summary>
        /// A null dongle counts as not patch-protected and is not cached. Otherwise its remotely
        /// read licences are cached even when it is patch-protected, and a null array is cached as
        /// null.
        /// </summary>
        protected override bool IsPatchProtectionDongle(CodeMeterDongleInfo dongleInfo)
        {
            if (dongleInfo is null)
                return false;

            using (var dongle = CodeMeterDongle.CreateRemoteContainer(dongleInfo.IpAddress, dongleInfo.SerialNumber, true))
            {
                var licenses = dongle.GetLicenses(null, true);
                _licensesToContainer.Add(UniqueDongleName(dongleInfo), licenses);

                return licenses != null && licenses.Any(IsPatchProtectionLicense);
            }
        }

        protected override IEnumerable<uint> GetAPLicenseFirmCodes(ILicenseContainer container)
        {
            var result = new List<uint>();

            if (!(container is ServerLicenseContainer))
                return result;

            // The container's SerialNumber is parsed as an IP address, and IPAddress.Parse throws
            // FormatException if it is not one. Duplicate firm codes are kept, and non-server
            // containers get an empty list.
            using (var subSystem = new CodeMeterSubSystem(IPAddress.Parse(container.SerialNumber), true))
            {
                var licenses = subSystem.GetLicenses(null);
                if (licenses != null)
                {
                    foreach (var info in licenses)
                    {
                        if (!info.IsAPLicense)
                            continue;

                        result.Add(info.FirmCode);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Both overloads build a "&lt;serial&gt;-&lt;address&gt;" key. A container therefore finds
        /// its dongle's cache entry only when its SerialNumber and RemoteIpAddress equal the
        /// dongle's SerialNumber and IpAddress, and a null address leaves the key ending in "-".
        /// </summary>
        private string UniqueDongleName(CodeMeterDongleInfo info)
        {
            return $"{info.SerialNumber}-{info.IpAddress?.ToString()}";
        }

        private string UniqueDongleName(ServerLicenseContainer info)
        {
            return $"{info.SerialNumber}-{info.RemoteIpAddress?.ToString()}";
        }

        private readonly Dictionary<string, CodeMeterLicenseInfo[]> _licensesToContainer = new Dictionary<string, CodeMeterLicenseInfo[]>();
    }
}
