/*
 * Adapts a CodeMeter license object to the license-management ILicenseInfo2 interface by
 * forwarding each member to the wrapped instance. Members available only on the richer CodeMeter
 * ILicenseInfo2 and ILicenseInfo3 interfaces are read through a type check. When the wrapped
 * object lacks those interfaces they fall back to false or DateTime.MinValue. The CodeMeter
 * license state is mapped onto the management enum.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.LicenseManagement;

namespace LicenseManager
{
	public class LicenseInfoWrapper : ILicenseInfo2
	{
		private readonly PELTELOR.ElreVia.CodeMeter.ILicenseInfo _coderMeterInfo;

		public LicenseInfoWrapper(PELTELOR.ElreVia.CodeMeter.ILicenseInfo codeMeterInfo)
		{
			// A null source is rejected at construction, so the forwarding members dereference the
			// field without further checks.
			_coderMeterInfo = codeMeterInfo ?? throw new ArgumentNullException(nameof(codeMeterInfo));
		}

		public string ActivationMail => _coderMeterInfo.ActivationMail;

		public DateTime ActivationTime => _coderMeterInfo.ActivationTime;

		public string ActivationUrl => _coderMeterInfo.ActivationUrl;

		public bool AllowNetwork => (_coderMeterInfo as PELTELOR.ElreVia.CodeMeter.ILicenseInfo2)?.AllowNetwork ?? false;

		public string Company => _coderMeterInfo.Company;

		public string Description => _coderMeterInfo.Description;

		public DateTime ExpirationTime => _coderMeterInfo.ExpirationTime;

		public uint FeatureMap => _coderMeterInfo.FeatureMap;

		public uint FirmCode => _coderMeterInfo.FirmCode;

		public bool IsAPLicense => _coderMeterInfo.IsAPLicense;

		public string Name => _coderMeterInfo.Name;

		public uint ProductCode => _coderMeterInfo.ProductCode;

		public LicenseState State
		{
			get
			{
				// Only Valid and Demo carry over by name; every other CodeMeter state is reported
				// as Invalid.
				switch (_coderMeterInfo.State)
				{
					case PELTELOR.ElreVia.CodeMeter.LicenseState.Valid:
						return LicenseState.Valid;

					case PELTELOR.ElreVia.CodeMeter.LicenseState.Demo:
						return LicenseState.Demo;

					default:
						return LicenseState.Invalid;
				}
			}
		}

		public uint UnitCounter => _coderMeterInfo.UnitCounter;

		public uint UsagePeriod => _coderMeterInfo.UsagePeriod;

	    public bool GetQuantity(out uint nQuantity, out string stAddition)
	    {
            // Both out values and the return value come straight from the wrapped object.
            return _coderMeterInfo.GetQuantity(out nQuantity, out stAddition);
	    }

        public System.DateTime MaintenanceStart => (_coderMeterInfo as PELTELOR.ElreVia.CodeMeter.ILicenseInfo3)?.MaintenanceStart ?? DateTime.MinValue;
        public System.DateTime MaintenanceEnd => (_coderMeterInfo as PELTELOR.ElreVia.CodeMeter.ILicenseInfo3)?.MaintenanceEnd ?? DateTime.MinValue;
    }
}
