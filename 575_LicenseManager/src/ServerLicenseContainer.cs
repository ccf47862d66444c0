/*
 * Represents a CodeMeter container on a remote host, identified by its IP address and optional
 * dongle info. The constructor does one reverse DNS lookup for a display host name. Most license
 * operations throw NotSupportedException or report false. Context-file creation and update
 * installation open a remote container for each call, and activation goes through the web
 * communication manager. The settable IsReachable flag drives CanUpdateLicenses and the offline
 * marker in ToString.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Linq;
using PELTELOR.ElreVia.CodeMeter;
using PELTELOR.ElreVia.CodeMeter.Communication554;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.LicenseManagement;

namespace LicenseManager
{
	/// <summary>
	/// Wrapper class for a license container that is available at a specific remote address.
	/// </summary>
	public class ServerLicenseContainer : ILicenseContainer4
	{
		private readonly IPAddress _address;
		private readonly string _hostName;
		/// <summary>
		/// May be null; the null-conditional members then yield null, an empty array or false.
		/// </summary>
		private readonly CodeMeterDongleInfo _dongleInfo;

		/// <summary>
		/// Defaults to true and is set from outside; it is not updated here.
		/// </summary>
		public bool IsReachable { get; set; } = true;

		public ServerLicenseContainer(IPAddress address, CodeMeterDongleInfo codeMeterDongleInfo)
		{
			if (address == null)
				throw new ArgumentNullException(nameof(address));

			_address = address;
			_dongleInfo = codeMeterDongleInfo;

			// The lookup blocks the constructor; any failure leaves an empty host name, which
			// ToString then omits.
			try
			{
				var hostEntry = Dns.GetHostEntry(_address);
				_hostName = hostEntry.HostName;
			}
			catch
			{
				_hostName = string.Empty;
			}
		}

		public bool CanBlink => false;

		public bool CanUpdateLicenses => IsReachable;

		/// <summary>
		/// The address and the dongle name are joined by a space, which remains when the dongle
		/// info is null.
		/// </summary>
		public string DisplayName => _address?.ToString() + " " + _dongleInfo?.DisplayName;

		public bool Activate(string stUrl, string stTicketId, IEnumerable<uint> firmCodes, IEnumerable<int> licenseIds)
		{
			throw new NotSupportedException();
		}

		public long Handle => 0;

		public string SerialNumber => _dongleInfo?.SerialNumber;

		public bool CanReturnLicense => false;

		public bool CanRestoreLicense => false;

		public bool CanBorrowLicense => false;

		/// <summary>
		/// Empty when there is no dongle info, so the Contains check in Activate is false.
		/// </summary>
		public IEnumerable<uint> FirmCodes => _dongleInfo?.FirmCodes ?? Array.Empty<uint>();

		public void Blink()
		{

		}

		public override string ToString()
		{
			string name = string.Empty;
			if (!string.IsNullOrEmpty(_hostName))
			{
				// Only the first label of the host name is kept: "alpha.beta.gamma" becomes
				// "alpha".
				var i = _hostName.IndexOf('.');
				name = i >= 0 ? _hostName.Substring(0, i) : _hostName;
			}

			// Prefix, short host name plus a space if known, the address, " (Offline)" when
			// unreachable, then a space and the dongle name.
			return Properties.Resources.ServerItem_Prefix +
				   (string.IsNullOrEmpty(name) ? string.Empty : name + " ") +
				   _address?.ToString() +
				   (IsReachable ? "" : " (Offline)")
				   + " " + _dongleInfo?.DisplayName;
		}

		public void CreateContextFile(IEnumerable<uint> firmCodes, string stFileName)
		{
			// The remote container is opened for this call only and disposed afterwards.
			using (var remoteContainer = CodeMeterDongle.CreateRemoteContainer(_address, _dongleInfo.SerialNumber, true))
			{
				remoteContainer.CreateContextFile(firmCodes.ToArray(), stFileName);
			}
		}

		public bool InstallUpdateFile(string stFilename)
		{
			using (var remoteContainer = CodeMeterDongle.CreateRemoteContainer(_address, _dongleInfo.SerialNumber, true))
			{
				return remoteContainer.InstallUpdateFile(stFilename);
			}
		}

		/// <summary>
		/// Returns false without contacting anything, in line with CanReturnLicense; the uint
		/// overload below throws instead.
		/// </summary>
		public bool ReturnLicense(string stTicketId, uint nFirmCode, string stUrl, IEnumerable<int> licenseIds)
		{
			return false;
		}

		public void CreateLicenseBackup(string licensePath, string ticketId, IOnlineDevice device)
		{
			throw new NotSupportedException();
		}

		public void RestoreLicense(string deviceSerial, string ticketId)
		{
			throw new NotSupportedException();
		}

		public bool ActivateMixedTicket(IEnumerable<ILicenseActivationContext> activationContexts, IEnumerable<int> uncheckedLicenseIds)
		{
			throw new NotSupportedException();
		}

		public bool Activate(string stUrl, string stTicketId, IEnumerable<uint> firmCodes, IEnumerable<uint> licenseIds, IDictionary<string, IEnumerable<uint>> cmActIdToFirmCodes)
		{
			if (licenseIds == null)
				throw new ArgumentNullException(nameof(licenseIds));
			if (cmActIdToFirmCodes == null)
				throw new ArgumentNullException(nameof(cmActIdToFirmCodes));

			// The set drops duplicate firm codes and always adds 6000437; the last argument passes
			// whether this container's FirmCodes already contain it.
			var allFimcodes = new HashSet<uint>(firmCodes);
			allFimcodes.Add(6000437u);

			CodeMeterWebCommunicationManager554.Initialize(stUrl);
			CodeMeterWebCommunicationManager554.ActivateTicketOnRemoteContainer(_dongleInfo, _address, stTicketId, allFimcodes, licenseIds, cmActIdToFirmCodes, FirmCodes.Contains(6000437u));
			// Returns true whenever the call above does not throw.
			return true;
		}

		public bool ReturnLicense(string stTicketId, uint nFirmCode, string stUrl, IEnumerable<uint> licenseIds)
		{
			throw new NotSupportedException();
		}

		public ContainerType ContainerType => ContainerType.Remote;

		public bool IsBroken => _dongleInfo?.IsBroken ?? false;

		public IPAddress RemoteIpAddress => _address;
	}
}
