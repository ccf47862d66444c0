/*
 * Wraps a license-info object from the licensing namespace and exposes it through ILicenseInfo2
 * for the license manager. Most properties pass straight through. State is translated into the
 * manager's own enumeration. Newer fields are read only when the wrapped object implements the
 * matching extended interface, with a fixed default otherwise.
 */
using System;
using PELTELOR.ElreVia.LicenseManagement;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    [System.Diagnostics.DebuggerDisplay("Name: {Name}, ProductCode: {ProductCode}, FeatureMap: {FeatureMap}")]
    public class DeviceLicenseInfoWrapper : ILicenseInfo2
    {
	/// <summary>
	/// Never null, because the constructor rejects null.
	/// </summary>
	private readonly PELTELOR.ElreVia.CodeMeter.ILicenseInfo _coderMeterInfo;

	public DeviceLicenseInfoWrapper(PELTELOR.ElreVia.CodeMeter.ILicenseInfo codeMeterInfo)
	{
	    if (codeMeterInfo == null)
	    {
		throw new ArgumentNullException("codeMeterInfo");
	    }

	    _coderMeterInfo = codeMeterInfo;
	}

	#region ILicenseInfo2 Members

	public string ActivationMail
	{
	    get
	    {
		return _coderMeterInfo.ActivationMail;
	    }
	}

	public DateTime ActivationTime
	{
	    get
	    {
		return _coderMeterInfo.ActivationTime;
	    }
	}

	public string ActivationUrl
	{
	    get
	    {
		return _coderMeterInfo.ActivationUrl;
	    }
	}

	public bool AllowNetwork
	{
	    get
	    {
		// False when the wrapped object does not implement the extended interface that carries
		// this flag.
		return (_coderMeterInfo as PELTELOR.ElreVia.CodeMeter.ILicenseInfo2)?.AllowNetwork ?? false;
	    }
	}

	public string Company
	{
	    get
	    {
		return _coderMeterInfo.Company;
	    }
	}

	public string Description
	{
	    get
	    {
		return _coderMeterInfo.Description;
	    }
	}

	public DateTime ExpirationTime
	{
	    get
	    {
		return _coderMeterInfo.ExpirationTime;
	    }
	}

	public uint FeatureMap
	{
	    get
	    {
		return _coderMeterInfo.FeatureMap;
	    }
	}

	public uint FirmCode
	{
	    get
	    {
		return _coderMeterInfo.FirmCode;
	    }
	}

	public bool IsAPLicense
	{
	    get
	    {
		return _coderMeterInfo.IsAPLicense;
	    }
	}

	public string Name
	{
	    get
	    {
		return _coderMeterInfo.Name;
	    }
	}

	public uint ProductCode
	{
	    get
	    {
		return _coderMeterInfo.ProductCode;
	    }
	}

	public LicenseState State
	{
	    get
	    {
		// Active maps to Available and Inactive to AvailableNotExport. Every other source state
		// becomes None.
		switch (_coderMeterInfo.State)
		{
		    case PELTELOR.ElreVia.CodeMeter.LicenseState.Active:
			return LicenseState.Available;
		    case PELTELOR.ElreVia.CodeMeter.LicenseState.Inactive:
			return LicenseState.AvailableNotExport;
		    default:
			return LicenseState.None;
		}
	    }
	}

	public uint UnitCounter
	{
	    get
	    {
		return _coderMeterInfo.UnitCounter;
	    }
	}

	public uint UsagePeriod
	{
	    get
	    {
		return _coderMeterInfo.UsagePeriod;
	    }
	}

	public bool GetQuantity(out uint nQuantity, out string stAddition)
	{
	    return _coderMeterInfo.GetQuantity(out nQuantity, out stAddition);
	}

	#endregion

	public DateTime MaintenanceStart
	{
	    get
	    {
		// Both maintenance dates fall back to DateTime.MinValue when the wrapped object does not
		// implement the extended interface.
		return (_coderMeterInfo as PELTELOR.ElreVia.CodeMeter.ILicenseInfo3)?.MaintenanceStart ?? DateTime.MinValue;
	    }
	}

	public DateTime MaintenanceEnd
	{
	    get
	    {
		return (_coderMeterInfo as PELTELOR.ElreVia.CodeMeter.ILicenseInfo3)?.MaintenanceEnd ?? DateTime.MinValue;
	    }
	}
    }
}
