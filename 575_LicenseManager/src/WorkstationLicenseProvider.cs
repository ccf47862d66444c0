/*
 * Supplies workstation licenses to the license manager. It accepts only contexts whose target is
 * the workstation, and enumerates the connected CodeMeter containers while skipping any that hold
 * a patch-protection license. For each container it reads the licenses for the firm codes that
 * GetFirmCodesToDisplay returns and drops those with invalid firm codes. The rest are wrapped and
 * passed to CheckRequiredLicenses. GetAPLicenseFirmCodes collects the firm codes of a container's
 * AP licenses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using PELTELOR.ElreVia.CodeMeter;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LicenseManagement;
// The licence manager's licences; the dongle part (470) holds an ILicenseInfo too.
using ILicenseInfo = PELTELOR.ElreVia.LicenseManagement.ILicenseInfo;
using LicenseManager.Properties;

namespace LicenseManager
{
	[TypeGuid("{2D86593E-5F3B-4291-B3DD-AC726AAED6B6}")]
	public class WorkstationLicenseProvider : BaseLicenseProvider, ILicenseProvider
    {
		#region ILicenseProvider

		public bool AcceptsTarget(ILicenseContext context)
		{
			// A null context is declined rather than causing an exception.
			if (context == null)
			{
				return false;
			}

			return context.Target == LicenseTarget.Workstation;
		}

		public IEnumerable<ILicenseContainer> GetAllContainer(ILicenseContext context)
        {
            // Because this method is an iterator, the subsystem is opened only when enumeration
            // starts and disposed when it finishes or is abandoned. Each dongle is opened again
            // inside IsPatchProtectionDongle.
            using (var subSystem = new CodeMeterSubSystem(true))
            {
                var dongles = subSystem.GetConnectedDongles();
                foreach (var dongle in dongles)
                {
                    if (IsPatchProtectionDongle(dongle))
                    {
                        continue;
                    }

                    yield return new WorkstationLicenseContainer(dongle);
                }
            }
        }

        public IEnumerable<ILicenseInfo> GetAllLicenses(ILicenseContext context, ILicenseContainer container)
        {
            var requiredLicenses = new List<RequiredLicenseInfo>();
            // Required plug-in and library licenses are gathered first, so the same list can pick
            // the firm codes to read and then be checked against the licenses found.
            CollectRequiredPlugInLicenses(requiredLicenses);
            CollectRequiredLibraryLicenses(requiredLicenses);

            try
            {
                var firmCodes = GetFirmCodesToDisplay(container, requiredLicenses);//Required license firm codes
                var licenses = new List<ILicenseInfo>();

                //Scan only supported for dongles not for online controllers
                if (container is WorkstationLicenseContainer)
                {
                    // For any other container type the list stays empty but still goes through the
                    // required-license check.
                    using (var dongle = CodeMeterDongle.CreateBySerialNumber(container.SerialNumber, true))
                    {
                        var containerLicenses = dongle.GetLicenses(firmCodes);

                        if (containerLicenses != null)
                        {
                            var validLicenses = GetLicensesWithValidFirmCodes(containerLicenses); //Don't show licenses with illegal firmcodes.

                            licenses.AddRange(validLicenses.Select(license => new LicenseInfoWrapper(license)));
                        }
                    }
                }

                CheckRequiredLicenses(requiredLicenses, licenses);

                return licenses;
            }
            catch (Exception ex)
            {
                var codeMeterException = ex as CodeMeterException;
                // Any exception other than a CodeMeterException with ErrorCode 201 is shown
                // through the message service, and the method returns null. That one CodeMeter
                // error is rethrown to the caller.
                if (codeMeterException == null || codeMeterException.ErrorCode != 201)
                {
                    APEnvironment.MessageService.Error(ex.Message, "ExceptionOnGetAllLicenses");

                    return null;
                }

                throw ex;
            }
        }

        protected override bool IsPatchProtectionDongle(CodeMeterDongleInfo dongleInfo)
        {
            if (dongleInfo == null)
            {
                return false;
            }

            using (var dongle = CodeMeterDongle.CreateBySerialNumber(dongleInfo.SerialNumber, true))
            {
                var licenses = dongle.GetLicenses();

                // A dongle counts as patch protection when any of its licenses, read without a
                // firm-code filter, satisfies IsPatchProtectionLicense. A dongle that returns no
                // license list does not count.
                return licenses != null && licenses.Any(IsPatchProtectionLicense);
            }
        }

        protected override IEnumerable<uint> GetAPLicenseFirmCodes(ILicenseContainer container)
        {
            var firmCodes = new List<uint>();
            // Only WorkstationLicenseContainer instances are opened; other containers yield an
            // empty list. A firm code is added once per AP license, so the same code can appear
            // more than once.
            if (container is WorkstationLicenseContainer)
            {
                using (var dongle = CodeMeterDongle.CreateBySerialNumber(container.SerialNumber, true))
                {
                    var licenses = dongle.GetLicenses();
                    if (licenses != null)
                    {
                        foreach (var license in licenses)
                        {
                            if (license.IsAPLicense)
                            {
                                firmCodes.Add(license.FirmCode);
                            }
                        }
                    }
                }
            }

            return firmCodes;
        }

        #endregion ILicenseProvider
    }
}
