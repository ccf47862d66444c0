/*
 * Adapts one license container on a connected device (a hard dongle or a soft container, told
 * apart by its info text) to the license-container interfaces. Activation, context-file creation,
 * update-file installation and license return go through the private ActivationHelper, which opens
 * a new runtime communication manager on the online device for each call and passes on the item's
 * handle and serial. Backup and restore work together: CreateLicenseBackup copies an update file
 * into a per-ticket folder named by GetBackupFolderPath, and RestoreLicense first looks there,
 * then falls back to fetching the update file again from the license server. The firm codes
 * offered depend on an optional OEM hook, then on the serial prefix and the dongle type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.LicenseManagement;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.CodeMeter;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    public class DeviceLicenseContainer : ILicenseContainer4
    {
	/// <summary>
	/// Identifies the container on the device. Its handle and serial number go into each helper
	/// call, and its info text supplies DisplayName and ToString.
	/// </summary>
	private readonly DongleItem _item;
	/// <summary>
	/// Connection from which every helper operation opens its own runtime communication manager.
	/// </summary>
	private readonly IOnlineDevice5 _onlineDevice;
	/// <summary>
	/// Both gateway URLs are assigned and used only inside TryReloadLicenseFileFromServer. Until
	/// that runs they stay empty.
	/// </summary>
	private string _stUrl = string.Empty;
	private string _stUrlInfo = string.Empty;

	/// <summary>
	/// Keeps no state of its own, so this one instance serves all calls on this container.
	/// </summary>
	private readonly ActivationHelper _activationHelper = new ActivationHelper();

	public DeviceLicenseContainer(DongleItem item, IOnlineDevice5 onlineDevice)
	{
	    if (item == null)
	    {
		throw new ArgumentNullException("item");
	    }
	    if (onlineDevice == null)
	    {
		throw new ArgumentNullException("onlineDevice");
	    }

	    _item = item;
	    _onlineDevice = onlineDevice;
	}

	public bool CanBlink
	{
	    get
	    {
		return false;
	    }
	}

	public bool CanUpdateLicenses
	{
	    get
	    {
		return true;
	    }
	}

	public string DisplayName
	{
	    get
	    {
		return _item.InfoText;
	    }
	}

	public long Handle
	{
	    get
	    {
		return _item.Handle;
	    }
	}

	public string SerialNumber
	{
	    get
	    {
		return _item.SerialNumber;
	    }
	}

	/// <summary>
	/// True when the info text is read as a hard dongle. The error flag is dropped, and
	/// IsHardDongle also answers true when parsing the info text throws.
	/// </summary>
	public bool CanReturnLicense
	{
	    get
	    {
		bool errorOccured;
		return _item.IsHardDongle(out errorOccured);
	    }
	}

	public bool CanRestoreLicense
	{
	    get
	    {
		return true;
	    }
	}

	public bool CanBorrowLicense
	{
	    get
	    {
		return false;
	    }
	}

	/// <summary>
	/// Passes this container along so the activation performer can work against it. The integer
	/// license IDs go into LicenseIds, while the uint overload below fills LicenseIds2.
	/// </summary>
	public bool Activate(string stUrl, string stTicketId, IEnumerable<uint> firmCodes, IEnumerable<int> licenseIds)
	{
	    return _activationHelper.Activate(_onlineDevice, _item, this, stUrl, stTicketId, firmCodes, licenseIds);
	}

	public void Blink()
	{
	    // the device license container can not blink
	    throw new NotSupportedException();
	}

	public void CreateContextFile(IEnumerable<uint> firmCodes, string stFileName)
	{
	    _activationHelper.CreateContextFile(_onlineDevice, Handle, firmCodes, stFileName);
	}

	public bool InstallUpdateFile(string stFilename)
	{
	    return _activationHelper.InstallUpdateFile(_onlineDevice, Handle, stFilename);
	}

	public bool ReturnLicense(string stTicketId, uint nFirmCode, string stUrl, IEnumerable<int> licenseIds)
	{
	    return _activationHelper.ReturnLicense(_onlineDevice, _item, stTicketId, nFirmCode, stUrl, licenseIds);
	}

	/// <summary>
	/// Strips the characters \ / : * ? " &lt; &gt; | so the serial can be used as a file name. For
	/// example "12:34" becomes "1234". Null or empty input gives an empty string.
	/// </summary>
	private string NormaliseString(string s)
	{
	    // remove illegal chars
	    if (string.IsNullOrEmpty(s))
	        return string.Empty;
	    Regex r = new Regex(@"[\\/:*?""<>|]");
	    return r.Replace(s, "");
	}

	/// <summary>
	/// Does nothing when the source file is absent. The backup name comes from the device's target
	/// description serial, not from this container's SerialNumber. Without such a serial a
	/// timestamped "no-sn_" name is used instead.
	/// </summary>
	public void CreateLicenseBackup(string licensePath, string ticketId, IOnlineDevice device)
	{
	    // The license file to be backed up must exist
	    if (!AuthFile.Exists(licensePath))
	        return;

	    // Obtain the serial number of the device (if available)
	    string serial = (device as IOnlineDevice21)?.TargetDescription
	        is ITargetDescription4 td
	        ? td.SerialNumber
	        : null;

	    // Prepare file name
	    string safeName = NormaliseString(serial);
	    // The fallback also covers a serial that consists only of stripped characters.
	    if (string.IsNullOrEmpty(safeName))
	        safeName = "no-sn_" + DateTime.Now.ToString("yyyyMMdd -HHmmss");

	    // Build folder and destination path
	    string backupDir = GetBackupFolderPath(ticketId);
	    // AuthFile.Copy below is called with overwrite set, so an older backup of the same device
	    // under the same ticket is replaced.
	    string destFile = System.IO.Path.Combine(backupDir, safeName + ".WibuCmRau");

	    // Ensure directory exists
	    if (!System.IO.Directory.Exists(backupDir))
	        System.IO.Directory.CreateDirectory(backupDir);

	    // Copy the license file
	    AuthFile.Copy(licensePath, destFile, true);
	}


	/*First check if the backup file <ticketId>\<SerialNumber>.WibuCmRau exists.
	 - If it exists, load the stored license file using the function InstallUpdateFile().
	 - if it doesn't exist, reload the license file from the server and call the above InstallUpdateFile()*/
	public void RestoreLicense(string deviceSerial, string ticketId)
	{
	    // Builds the backup name the same way CreateLicenseBackup does. A stored backup is found
	    // only when deviceSerial, after normalising, equals the serial used when it was saved.
	    string licensePath = GetBackupFolderPath(ticketId);
	    string safeName = NormaliseString(deviceSerial);
		string backupFile = System.IO.Path.Combine(licensePath, safeName + ".WibuCmRau");
	    // Exceptions from installing the stored file are swallowed, and the server is not tried in
	    // that case.
	    if (AuthFile.Exists(backupFile))
	    {
		try
		{
		    InstallUpdateFile(backupFile);
		}
		catch
		{
		}
	    }
	    else
	    {
		TryReloadLicenseFileFromServer(ticketId, deviceSerial);
	    }
	}

	/// <summary>
	/// Asks the info gateway which container serial the ticket was activated on, then downloads the
	/// update file from the other gateway. It writes the file to the temp folder, backs it up and
	/// installs it. Any failure before writing shows ReloadLicenseFromServerError; a failure while
	/// writing or backing up shows RestoreLicenseError.
	/// </summary>
	private void TryReloadLicenseFileFromServer(string ticketId, string deviceSerial)
	{
	    try
	    {
		_stUrl = LicenseHelper.DefaultLicenseServer + "/gateways_173/";
		_stUrlInfo = LicenseHelper.DefaultLicenseServer + "/gateways/";

		//infos about ticket e.g. for container serial number
		CodeMeterWebCommunicationManager.Initialize(_stUrlInfo, LicenseHelper.GetTemporaryAbsoluteFilename);
		// Takes the first container serial found across all activations of all ticket licenses.
		// When the ticket has no activation this is null, and the method returns at the check
		// below without a message.
		string stContainerSerial = (from x in CodeMeterWebCommunicationManager.GetTicketInformation(ticketId).TicketLicenses
											    from y in x.Activations
											    select y.CmBoxSerial).FirstOrDefault();
		//GetContextUpdateFile		
		string stFilename = NormaliseString(deviceSerial) + ".WibuCmRau";
		stFilename = LicenseHelper.GetTemporaryAbsoluteFilename(stFilename);

		if (String.IsNullOrEmpty(stContainerSerial)) return;
		// The manager is initialised again because the update file comes from the other gateway,
		// not from the one used for ticket information.
		CodeMeterWebCommunicationManager.Initialize(_stUrl, LicenseHelper.GetTemporaryAbsoluteFilename);
		string stResultFile;
		CodeMeterWebCommunicationManager.GetContextUpdateFileAgain(ticketId, stContainerSerial, _stUrl, out stResultFile);

		// An empty reply means the server supplied no update content, so the user is told and
		// nothing is written.
		if (String.IsNullOrEmpty(stResultFile))
		{
		    ((IMessageServiceWithKeys)APEnvironment.MessageService).Information(Strings.ReloadLicenseFromServerError, "ReloadLicenseFromServerError", Array.Empty<object>());
		    return;
		}

		//store Hex values in temporary file
		try
		{
		    // The downloaded content is stored as text under the device serial's name in the
		    // product's temporary folder.
		    AuthFile.WriteAllText(stFilename, stResultFile);

		    //create a copy of activated licenses for license backup, in any case, activation was successfull
		    CreateLicenseBackup(stFilename, ticketId, _onlineDevice);

		    if (AuthFile.Exists(stFilename))
		    {
			try
			{
			    // Installation errors are swallowed here and raise no message.
			    InstallUpdateFile(stFilename);
			}
			catch
			{
			}
		    }
		}
		catch
		{
		    ((IMessageServiceWithKeys)APEnvironment.MessageService).Information(Strings.RestoreLicenseError, "RestoreLicenseError", Array.Empty<object>());
		}
	    }
	    catch
	    {
		((IMessageServiceWithKeys)APEnvironment.MessageService).Information(Strings.ReloadLicenseFromServerError, "ReloadLicenseFromServerError", Array.Empty<object>());
	    }
	}

	/// <summary>
	/// In a sandbox, backups go under the component root folder. Otherwise they go under common
	/// application data and the OEM product path component. Either way the path ends in "Licenses"
	/// and the ticket ID, one folder per ticket.
	/// </summary>
	internal string GetBackupFolderPath(string ticketId)
	{
	    if (APEnvironment.SandboxService.IsSandbox)
	    {
		return System.IO.Path.Combine(ComponentManager.Singleton.RootFolder, "Licenses", ticketId);
	    }
	    else
	    {
		return System.IO.Path.Combine(APEnvironment.SandboxService.CommonAppDataPath, ((IEngine3)APEnvironment.Engine).OEMCustomization.ProductPathComponent, "Licenses", ticketId);
	    }
	}

	public override string ToString()
	{
	    return _item.ToString();
	}

	#region ILicenseContainer2 Members

	public bool ActivateMixedTicket(IEnumerable<ILicenseActivationContext> activationContexts, IEnumerable<int> uncheckedLicenseIds)
	{
	    return _activationHelper.ActivateMixedTicket(_onlineDevice, _item, this, activationContexts, uncheckedLicenseIds);
	}

	public bool Activate(string stUrl, string stTicketId, IEnumerable<uint> firmCodes, IEnumerable<uint> licenseIds, IDictionary<string, IEnumerable<uint>> cmActIdToFirmCodes)
	{
	    return _activationHelper.Activate(_onlineDevice, _item, this, stUrl, stTicketId, firmCodes, licenseIds, cmActIdToFirmCodes);
	}

	public bool ReturnLicense(string stTicketId, uint nFirmCode, string stUrl, IEnumerable<uint> licenseIds)
	{
	    return _activationHelper.ReturnLicense(_onlineDevice, _item, stTicketId, nFirmCode, stUrl, licenseIds);
	}
	#endregion

	#region ILicenseContainer3 Members

	/// <summary>
	/// An OEM delegate registered under "FirmCodesOnRTSContainer" is called first with the device
	/// and serial. A null or empty result, or a value that is not such a delegate, falls through to
	/// the defaults below.
	/// </summary>
	public IEnumerable<uint> FirmCodes
	{
	    get
	    {
		if (((IEngine3)APEnvironment.Engine).OEMCustomization.HasValue("LicenseManager", "FirmCodesOnRTSContainer"))
		{

		    IEnumerable<uint> result = (((IEngine3)APEnvironment.Engine).OEMCustomization.GetValue("LicenseManager", "FirmCodesOnRTSContainer") as Func<object, string, IEnumerable<uint>>)?.Invoke(_onlineDevice, this.SerialNumber) ?? new uint[] { };

		    if (result != null && result.Any())
		    {
			return result;
		    }
		}

		// Check whether we are dealing with the hard dongle or a soft license container
		if (this.SerialNumber.StartsWith("130-") || this.SerialNumber.StartsWith("3-"))
		{
		    // we are dealing with a hard dongle

		    bool isError;

		    // Only serials starting "130-" or "3-" reach this check. All other containers get the
		    // feature-license and soft-license codes.
		    if (_item.IsHardDongle(out isError))
		    {
			// this is a hard dongle
			// return firm codes for protection and the Feature license
			// we are no longer describing the UFC licenses on the older hard dongles
			// but now have a dedicated 6 code for the UFC licenses
			return new uint[] { LicenseHelper.FIRMCODE_3S_UFC, LicenseHelper.FIRMCODE_3S_FEATURE_LICENSES };
		    }
		    else
		    {
			// this is a soft license container

			// we display all licenses

			return new uint[] { LicenseHelper.FIRMCODE_3S_UFC, LicenseHelper.FIRMCODE_3S_SOFTLICENSE };
		    }
		}

		// all other license containers

		return new uint[] { LicenseHelper.FIRMCODE_3S_FEATURE_LICENSES, LicenseHelper.FIRMCODE_3S_SOFTLICENSE };
	    }
	}

	public bool IsHardDongle
	{
	    get
	    {
		bool isError;

		return _item.IsHardDongle(out isError);
	    }
	}

	public bool IsReachable
	{
	    get
	    {
		return true;
	    }
	}

	/// <summary>
	/// A parsing error in the info text also yields HardDongle, because IsHardDongle answers true
	/// in that case.
	/// </summary>
	public ContainerType ContainerType
	{
	    get
	    {
		bool isError;

		if (_item.IsHardDongle(out isError))
		    return ContainerType.HardDongle;
		return ContainerType.SoftLicenseContainer;
	    }
	}

	public bool IsBroken
	{
	    get
	    {
		return false;
	    }
	}

	#endregion

	/// <summary>
	/// Each method opens its own runtime communication manager in a using block, so the device
	/// connection is disposed when the operation ends, even when it throws.
	/// </summary>
	private sealed class ActivationHelper
	{
	    public bool Activate(IOnlineDevice5 onlineDevice, DongleItem item, ILicenseContainer container, string stUrl, string stTicketId,
		IEnumerable<uint> firmCodes, IEnumerable<int> licenseIds)
	    {
		using (var rts = new RTSCommunicationManager(onlineDevice))
		{
		    var cm = new CmCommunicationManager(stUrl);
		    AutomaticRuntimeLicenseActivationPerformer.ActivateRegularTicket(new TicketActivationDetails
		    {
			ContainerHandle = item.Handle,
			ContainerSerial = item.SerialNumber,
			TicketId = stTicketId,
			LicenseIds = licenseIds,
			FirmCodes = firmCodes
		    }, rts, cm, onlineDevice, container);
		}
		// Returns true whenever ActivateRegularTicket does not throw; failures surface only as
		// exceptions.
		return true;
	    }

	    public bool Activate(IOnlineDevice5 onlineDevice, DongleItem item, ILicenseContainer container, string stUrl, string stTicketId, IEnumerable<uint> firmCodes, IEnumerable<uint> licenseIds, IDictionary<string, IEnumerable<uint>> cmActIdToFirmCodes)
	    {
		using (var rts = new RTSCommunicationManager(onlineDevice))
		{
		    var cm = new CmCommunicationManager(stUrl);

		    // Unlike the integer overload, this one fills LicenseIds2 and also passes the mapping
		    // from activation IDs to firm codes.
		    AutomaticRuntimeLicenseActivationPerformer.ActivateRegularTicket(new TicketActivationDetails
		    {
			ContainerHandle = item.Handle,
			ContainerSerial = item.SerialNumber,
			TicketId = stTicketId,
			LicenseIds2 = licenseIds,
			FirmCodes = firmCodes,
			ActIdToFirmCodes = cmActIdToFirmCodes
		    }, rts, cm, onlineDevice, container);
		}
		return true;
	    }

	    /// <summary>
	    /// The runtime manager writes the context file to a temporary path. That file is copied to
	    /// stFileName and then removed.
	    /// </summary>
	    public void CreateContextFile(IOnlineDevice5 onlineDevice, long handle, IEnumerable<uint> firmCodes, string stFileName)
	    {
		using (var rts = new RTSCommunicationManager(onlineDevice))
		{
		    String sContFile = string.Empty;
		    try
		    {
			bool success;
			IEnumerable<uint> containerFirmCodes;
			sContFile = rts.CreateContextFile(handle, new HashSet<uint>(firmCodes), out success, out containerFirmCodes);
			AuthFile.Copy(sContFile, stFileName, true);
		    }
		    finally
		    {
			// Runs even when creation or copying throws. The existence check covers the case where
			// no temporary file was produced.
			if (AuthFile.Exists(sContFile))
			{
			    AuthFile.Delete(sContFile);
			}
		    }
		}
	    }

	    public bool InstallUpdateFile(IOnlineDevice5 onlineDevice, long handle, string stFilename)
	    {
		using (var rts = new RTSCommunicationManager(onlineDevice))
		{
		    bool success;
		    // The result is the success flag reported by the device, not an exception.
		    rts.ActivateUpdatedContextFile(stFilename, handle, out success);
		    return success;
		}
	    }

	    /// <summary>
	    /// Return is a three-step exchange for one firm code. First the current context is read and
	    /// sent with the return request. Then the server's update file is applied to the container.
	    /// Finally a fresh context is read and sent as confirmation.
	    /// </summary>
	    public bool ReturnLicense(IOnlineDevice5 onlineDevice, DongleItem item, string stTicketId, uint nFirmCode, string stUrl, IEnumerable<int> licenseIds)
	    {
		bool bRes = false;

		CmCommunicationManager com = new CmCommunicationManager(stUrl);
		using (var rts = new RTSCommunicationManager(onlineDevice))
		{
		    bool bSuccess;
		    IEnumerable<uint> containerFirmCodes;
		    string sContFile = rts.CreateContextFile(item.Handle, new uint[] { nFirmCode }, out bSuccess, out containerFirmCodes);

		    // Without a context file nothing is sent and the result stays false.
		    if (AuthFile.Exists(sContFile))
		    {
			string stContextFileContent = AuthFile.ReadAllText(sContFile, System.Text.Encoding.ASCII);

			string stUpdateFile;
			com.ReturnLicense(stTicketId, nFirmCode, licenseIds.ToList(), stContextFileContent, out stUpdateFile);

			// The success flags from applying the update and from re-reading the context are
			// overwritten and not checked.
			rts.ActivateUpdatedContextFile(stUpdateFile, item.Handle, out bSuccess);
			sContFile = rts.CreateContextFile(item.Handle, new uint[] { nFirmCode }, out bSuccess, out containerFirmCodes);
			if (AuthFile.Exists(sContFile))
			{
			    stContextFileContent = AuthFile.ReadAllText(sContFile, System.Text.Encoding.ASCII);
			    com.Confirm(stTicketId, nFirmCode, licenseIds.ToList(), stContextFileContent);
			}

			// True once the first context file existed and no exception occurred, whether or not
			// the confirmation context could be read.
			bRes = true;
		    }
		}
		return bRes;
	    }

	    /// <summary>
	    /// Same sequence as the overload above, but the confirmation identifies the container by
	    /// its serial number instead of sending the firm code and license IDs.
	    /// </summary>
	    public bool ReturnLicense(IOnlineDevice5 onlineDevice, DongleItem item, string stTicketId, uint nFirmCode, string stUrl,
		IEnumerable<uint> licenseIds)
	    {
		bool bRes = false;

		CmCommunicationManager com = new CmCommunicationManager(stUrl);
		using (var rts = new RTSCommunicationManager(onlineDevice))
		{
		    bool bSuccess;
		    IEnumerable<uint> containerFirmCodes;
		    string sContFile = rts.CreateContextFile(item.Handle, new uint[] { nFirmCode }, out bSuccess, out containerFirmCodes);

		    if (AuthFile.Exists(sContFile))
		    {
			string stContextFileContent = AuthFile.ReadAllText(sContFile, System.Text.Encoding.ASCII);

			string stUpdateFile;
			com.ReturnLicense(stTicketId, nFirmCode, licenseIds.ToList(), stContextFileContent, out stUpdateFile);

			rts.ActivateUpdatedContextFile(stUpdateFile, item.Handle, out bSuccess);
			sContFile = rts.CreateContextFile(item.Handle, new uint[] { nFirmCode }, out bSuccess, out containerFirmCodes);
			if (AuthFile.Exists(sContFile))
			{
			    stContextFileContent = AuthFile.ReadAllText(sContFile, System.Text.Encoding.ASCII);
			    com.Confirm(stTicketId, item.SerialNumber, stContextFileContent);
			}

			bRes = true;
		    }
		}
		return bRes;
	    }

	    /// <summary>
	    /// For each context, removes the unchecked IDs and activates the remaining ones under that
	    /// context's single firm code, URL and ticket. Contexts left with no IDs are skipped.
	    /// Always returns true unless an activation throws.
	    /// </summary>
	    public bool ActivateMixedTicket(IOnlineDevice5 onlineDevice, DongleItem item, ILicenseContainer container, IEnumerable<ILicenseActivationContext> activationContexts, IEnumerable<int> uncheckedLicenseIds)
	    {
		foreach (var activationContext in activationContexts)
		{
		    // Remove all IDs that were unchecked from the selected IDs
		    var licenceIds = activationContext.LicenseIds.Where(p => uncheckedLicenseIds.Any(x => x == p));
		    // Example: if the context holds 1, 2 and 3 and 2 is unchecked, the backward loop
		    // removes 2 and leaves 1 and 3. Iterating from the end keeps the indices of the
		    // entries not yet visited valid while removing.
		    var itemsAsLList = new LList<int>(activationContext.LicenseIds);

		    for (int i = itemsAsLList.Count - 1; i >= 0; i--)
		    {
			if (licenceIds.Contains(itemsAsLList[i]))
			{
			    itemsAsLList.RemoveAt(i);
			}
		    }

		    // The caller's context object is changed in place and keeps only the remaining IDs
		    // after this call.
		    activationContext.LicenseIds = itemsAsLList;

		    // Only if there are any selected license IDs left perform an activation
		    if (activationContext.LicenseIds != null && activationContext.LicenseIds.Any())
		    {
			var firmCodes = new HashSet<uint> { activationContext.FirmCode };
			Activate(onlineDevice, item, container, activationContext.Url, activationContext.TicketId, firmCodes, activationContext.LicenseIds);
		    }
		}
		return true;
	    }
	}
    }
}
