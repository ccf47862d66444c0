/*
 * Represents one CodeMeter dongle or soft container on the workstation as a license container.
 * Identity and capability properties are read from the CodeMeterDongleInfo given to the
 * constructor. Blinking, installing update files and creating context files open the device by
 * serial number only for the length of one call. Activation and return each come in two forms: the
 * int-ID overloads use CodeMeterDongle and CodeMeterWebCommunicationManager, and the uint-ID
 * overloads use CodeMeterWebCommunicationManager554. Both Activate overloads add the CodeMeter
 * firm code to the requested set. Backup, restore and mixed-ticket activation throw
 * NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Net.Sockets;
using System.Windows;
using PELTELOR.ElreVia.CodeMeter;
using PELTELOR.ElreVia.CodeMeter.Communication554;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Utilities;
using PELTELOR.ElreVia.LicenseManagement;
using LicenseManager.Properties;

namespace LicenseManager
{
	public class WorkstationLicenseContainer : ILicenseContainer4
	{
		private const uint CodeMeterFirmCode = 6000437u;

		#region constructor

		public WorkstationLicenseContainer(CodeMeterDongleInfo dongleInfo)
		{
			// The dongle ID becomes the numeric Handle when it parses as a long. Any non-numeric
			// ID gives handle 0, so several containers can share that value.
			_dongleInfo = dongleInfo ?? throw new ArgumentNullException(nameof(dongleInfo));

			if (!long.TryParse(_dongleInfo.ID, out long handle))
			{
				handle = 0;
			}

			Handle = handle;
            // Captured once here and later used to tell the 554 activation whether this container
            // already lists the CodeMeter firm code.
            FirmCodes = dongleInfo.FirmCodes;
        }

		#endregion constructor

		#region ILicenseContainer

		public bool CanBlink => _dongleInfo.IsHardDongle;

		public bool CanUpdateLicenses => true;

		public string DisplayName => _dongleInfo.DisplayName;

		/// <summary>
		/// The path depends on licenseIds. With IDs, the web communication manager is initialized
		/// with the URL and activates the ticket on the local dongle. With null,
		/// CodeMeterDongle.Update runs, and any non-empty error string it returns is thrown as an
		/// Exception. Because a HashSet is used, a requested code equal to CodeMeterFirmCode is not
		/// added twice.
		/// </summary>
		public bool Activate(string stUrl, string stTicketId, IEnumerable<uint> firmCodes, IEnumerable<int> licenseIds)
		{
			// We always copy all codemeter licenses to the dongle.
			var realFirmCodes = new HashSet<uint>(firmCodes)
			{
				CodeMeterFirmCode
			};

			if (licenseIds != null)
			{
				CodeMeterWebCommunicationManager.Initialize(stUrl, LicenseHelper.GetTemporaryAbsoluteFilename);
				CodeMeterWebCommunicationManager.ActivateRegularTicketOnLocalDongle(stTicketId, realFirmCodes, licenseIds, _dongleInfo);
			}
			else
			{
				string err = CodeMeterDongle.Update(stTicketId, stUrl, realFirmCodes, _dongleInfo);

				if (!string.IsNullOrEmpty(err))
				{
					throw new Exception(err);
				}
			}

			// This overload never returns false, and errors reported by the Update path surface as
			// exceptions.
			return true;
		}

		public void CreateContextFile(IEnumerable<uint> firmCodes, string stFileName)
        {
            // The dongle is opened by serial number and disposed as soon as the context file has
            // been written.
            using (var container = CodeMeterDongle.CreateBySerialNumber(_dongleInfo.SerialNumber, true))
            {
                container.CreateContextFile(firmCodes.ToArray(), stFileName);
            }
        }

		public long Handle { get; private set; }

		public string SerialNumber => _dongleInfo.SerialNumber;

		public bool CanReturnLicense => _dongleInfo.IsHardDongle;

        public bool CanRestoreLicense => false;

        public bool CanBorrowLicense
        {
            get
            {
                // Evaluated on every read: the result is true only when BorrowManager lists at
                // least one CodeMeter container for BorrowLicenseDialog.BorrowClientIds with this
                // container passed in.
                var borrowManager = new BorrowManager();
                var unassignedSoftContainers = 
                    borrowManager.ListAllCmContainers(BorrowLicenseDialog.BorrowClientIds, false, this);
                return unassignedSoftContainers.Any();

            }
        }

		public void Blink()
		{
			// For soft containers the call does nothing. Errors while opening or blinking a hard
			// dongle are shown through the message service instead of propagating.
			if (CanBlink)
			{
				try
				{
					using (CodeMeterDongle dongle = CodeMeterDongle.CreateBySerialNumber(_dongleInfo.SerialNumber, true))
					{
						dongle.Blink();
					}
				}
				catch (Exception ex)
				{
                    APEnvironment.MessageService.Error(ex.Message, "ExceptionOnBlink");
				}
			}
		}

		public override string ToString()
		{
			// The display text is the resource prefix followed by the dongle's display name.
			return Resources.DongleItem_Prefix + _dongleInfo.DisplayName;
		}

		public bool InstallUpdateFile(string stFilename)
		{
			using (var container = CodeMeterDongle.CreateBySerialNumber(_dongleInfo.SerialNumber, true))
			{
				return container.InstallUpdateFile(stFilename);
			}
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage
			(  "Major Code Smell"
			 , "S112:General exceptions should never be thrown"
			 , Justification = "Reactivated legacy code.")]
		public bool ReturnLicense(string stTicketId, uint nFirmCode, string stUrl, IEnumerable<int> licenseIds)
		{
			// The IDs are copied into a list for the call. A non-empty error string aborts with
			// ApplicationException; otherwise the method returns true.
			string err = CodeMeterDongle.ReturnLicense(stTicketId, nFirmCode, stUrl, licenseIds.ToList(), _dongleInfo);

			if (!string.IsNullOrEmpty(err))
			{
                throw new ApplicationException(err);
            }

			return true;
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

	    #endregion ILicenseContainer

        #region ILicenseContainer3

        /// <summary>
        /// Activates licenses on the container.
        /// </summary>
        /// <param name="stUrl">The URL.</param>
        /// <param name="stTicketId">The ticket ID.</param>
        /// <param name="firmCodes">The firm codes.</param>
        /// <param name="licenseIds">The license IDs.</param>
        /// <param name="cmActIdToFirmCodes">The codemeter act IDs with according firm codes.</param>
        /// <returns>
        ///   <c>true</c> if activation was successful; otherwise, <c>false</c>.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">licenseIds or cmActIdToFirmCodes is null</exception>
        public bool Activate(String stUrl, string stTicketId, IEnumerable<uint> firmCodes, IEnumerable<uint> licenseIds, IDictionary<string, IEnumerable<uint>> cmActIdToFirmCodes)
        {
            // Both arguments are checked before any network work. A null firmCodes is not checked
            // here and fails in the HashSet constructor instead.
            if (licenseIds == null)
            {
                throw new ArgumentNullException("licenseIds");
            }
            if (cmActIdToFirmCodes == null)
            {
                throw new ArgumentNullException("cmActIdToFirmCodes");
            }


            // We always copy all codemeter licenses to the dongle.
            var realFirmCodes = new HashSet<uint>(firmCodes)
            {
                CodeMeterFirmCode
            };

            CodeMeterWebCommunicationManager554.Initialize(stUrl);
            // The last argument reports whether this container's FirmCodes, as captured at
            // construction, already contain the CodeMeter firm code.
            CodeMeterWebCommunicationManager554.ActivateTicket(_dongleInfo, stTicketId, realFirmCodes, licenseIds, cmActIdToFirmCodes, FirmCodes.Contains(CodeMeterFirmCode));
            return true;
        }

        /// <summary>
        /// Returns the license via the passed ticket.
        /// </summary>
        /// <param name="stTicketId">The ticket id.</param>
        /// <param name="nFirmCode">The firm code.</param>
        /// <param name="stUrl">The URL.</param>
        /// <param name="licenseIds">The license ids to return.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">licenseIds</exception>
        public bool ReturnLicense(string stTicketId, uint nFirmCode, string stUrl, IEnumerable<uint> licenseIds)
        {
            if (licenseIds == null)
            {
                throw new ArgumentNullException("licenseIds");
            }
            CodeMeterWebCommunicationManager554.Initialize(stUrl);
            // Only the single nFirmCode is sent, wrapped in a one-element list.
            CodeMeterWebCommunicationManager554.ReturnLicense(_dongleInfo, stTicketId, new List<uint>() { nFirmCode } , licenseIds, null);
            return true;
        }
        #endregion ILicenseContainer3

        #region ILicenseContainer4

        /// <summary>
        /// Local containers are always reported as reachable.
        /// </summary>
        public bool IsReachable => true;

        public ContainerType ContainerType
        {
            get
            {
                // Hard dongles report Dongle, and every other CodeMeter container is treated as a
                // soft container.
                if (!_dongleInfo.IsHardDongle)
                {
                    return ContainerType.SoftContainer;
                }

                return ContainerType.Dongle;
            }
        }

        public bool IsBroken => _dongleInfo.IsBroken;

        #endregion ILicenseContainer4

        #region fields

        private readonly CodeMeterDongleInfo _dongleInfo;
        public IEnumerable<uint> FirmCodes { get; private set; }

      
        #endregion fields

    }
}
