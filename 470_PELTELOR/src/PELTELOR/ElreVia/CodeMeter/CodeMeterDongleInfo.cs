/*
 * Wraps one CodeMeter container found through the CodeMeter API as a read-only description. The
 * constructor copies the box mask and serial number from a CmBoxInfo and records an ID, name, firm
 * codes, an optional IP address and a broken flag. The properties turn these into display strings.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Globalization;

using CodeMeter;

namespace PELTELOR.ElreVia.CodeMeter
{
	public class CodeMeterDongleInfo
	{
		internal CodeMeterDongleInfo(CmBoxInfo boxInfo, uint nID, string stName, IEnumerable<uint> firmCodes, IPAddress ipAddress = null, bool isBroken = false)
		{
			// A null box info is rejected up front, because the mask and serial are read from it
			// on the next lines.
			if (boxInfo == null)
				throw new ArgumentNullException("boxInfo");

			_nBoxMask = boxInfo.BoxMask;
			_nSerialNumber = boxInfo.SerialNumber;
			_nID = nID;
			// Masks below 128 count as hardware sticks, and that choice also picks the default
			// name.
			IsHardDongle = _nBoxMask < 128;
			// Name is never left null or empty: a missing name becomes "CmStick" or
			// "Softcontainer".
			Name = string.IsNullOrEmpty(stName) ? (IsHardDongle ? "CmStick" : "Softcontainer") : stName;
			FirmCodes = firmCodes;
			_ipAddress = ipAddress;
			_isBroken = isBroken;
		}

		/// <summary>
		/// Zero means no ID and yields null. Otherwise the ID is zero-padded to four digits, so 7
		/// gives "0007".
		/// </summary>
		public string ID { get { return _nID == 0 ? null : string.Format("{0:0000}", _nID); } }
		/// <summary>
		/// Formats the serial as mask-serial in the invariant culture, so mask 3 and serial 1234567
		/// give "3-1234567".
		/// </summary>
		public string SerialNumber { get { return string.Format("{0}-{1}", _nBoxMask.ToString(CultureInfo.InvariantCulture), _nSerialNumber.ToString(CultureInfo.InvariantCulture)); } }

		public string DisplayName
		{
			get
			{
				string stID = ID;
				string stSerial = SerialNumber;
				// With Name "CmStick" and serial "3-1234567", this returns "CmStick [3-1234567]".
				if (!string.IsNullOrEmpty(Name))
					return string.Format("{0} [{1}]", Name, stSerial);
				if (!string.IsNullOrEmpty(stID))
					return string.Format("{0} [{1}]", stID, stSerial);
				return stSerial;
			}
		}

		#region private
		// BoxInfo
		private UInt16 _nBoxMask;
		private UInt32 _nSerialNumber;

		private UInt32 _nID;

		// IP Address (für den Fall das der Dongle aus einem anderen Netzwerkkreis kommt)
		private IPAddress _ipAddress;
		private bool _isBroken;
		#endregion
	
		public string Name { get; private set; }
        public bool IsHardDongle { get; private set; }
		public IEnumerable<uint> FirmCodes { get; private set; }
        public IPAddress IpAddress { get { return _ipAddress; } }
		public bool IsBroken { get { return _isBroken; } }
	}
}
