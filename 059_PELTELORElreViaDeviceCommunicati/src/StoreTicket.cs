/*
 * A license ticket record that holds an id and a product name. Both fields are marked for
 * serialization as TicketId and ProductName and are duplicated by reference. ToString shows the id
 * with the product in parentheses. It applies the 29-character mask from Extensions when the id is
 * not already in the five-groups-of-five form that IsValidTicketId checks.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LicenseManagement;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.PlcLogicObject;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	#region class definitions

	/// <summary>
	/// Store ticket item
	/// </summary>
	[TypeGuid("{99253A1F-7215-4A75-9048-93258ACBBC9E}")]
	[StorageVersion("3.5.4.0")]
	internal class StoreTicket : GenericObject2, ISingleLicenseStoreTicket, ICloneable
	{
        #region attributes

		/// <summary>
		/// ticket id
		/// </summary>
		[DefaultSerialization("TicketId")]
		[StorageVersion("3.5.4.0")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		private string _stTicketId;

		/// <summary>
		/// product name
		/// </summary>
		[DefaultSerialization("ProductName")]
		[StorageVersion("3.5.4.0")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		private string _stProductName;
    
		#endregion

        #region public constructors
        /// <summary>
        /// Empty constructor for StoreTicket class
        /// </summary>
        public StoreTicket()
            : base()
        {
        }

		/// <summary>
		/// constructor for StoreTicket class
		/// </summary>
		/// <param name="stTicketId">ticket id</param>
		/// <param name="stProductName">product name</param>
		public StoreTicket(string stTicketId, string stProductName)
            : base()
        {
            // Nothing is validated, so an id in any form is stored as given.
            _stTicketId = stTicketId;
            // Within this class the product name appears only in ToString's parentheses.
            _stProductName = stProductName;
        }
        #endregion

        /// <summary>
		/// Returns ticket id
		/// </summary>
		public string TicketId
        {
            get
            {
                return _stTicketId;
            }
            set
            {
                _stTicketId = value;
            }
        }

        /// <summary>
        /// Returns a product name 
        /// </summary>
        public string ProductName
        {
            get
            {
                return _stProductName;
            }
            set
            {
                _stProductName = value;
            }
        }

        /// <summary>
        /// Builds ticket id string
        /// </summary>
        /// <returns>display text</returns>
        public override string ToString()
        {
            // Well-formed ids are shown unchanged; other ids go through FormatWithMask. For
            // example, "ABCDE12345ABCDE12345ABCDE" becomes "ABCDE-12345-ABCDE-12345-ABCDE
            // (product)". A short id like "ABC" becomes "ABC----", because mask dashes are still
            // written after the input runs out.
            if (IsValidTicketId(_stTicketId))
                return string.Format(_stTicketId + " ({0})", _stProductName);
            else
                return string.Format(_stTicketId.FormatWithMask(Extensions.TICKET_MASK_STRING) + " ({0})", _stProductName);
        }

		/// <summary>
		/// Check if ticket id has the format AAAAA-AAAAA-AAAAA-AAAAA-AAAAA
		/// </summary>
		/// <param name="stTicketId">ticket id</param>
		/// <returns>true, if <paramref name="stTicketId"/> has the ticket format</returns>
		internal static bool IsValidTicketId(string stTicketId)
		{
			// Length is checked first, so the indexed reads below stay in range. Positions 5, 11,
			// 17 and 23 must be '-', and the other 25 positions must be letters or digits;
			// char.IsLetterOrDigit also accepts non-Latin letters and digits.
			return stTicketId.Length == 29 && char.IsLetterOrDigit(stTicketId[0]) &&
				   char.IsLetterOrDigit(stTicketId[1]) &&
				   char.IsLetterOrDigit(stTicketId[2]) &&
				   char.IsLetterOrDigit(stTicketId[3]) &&
				   char.IsLetterOrDigit(stTicketId[4]) &&

				   stTicketId[5] == '-' &&
				   char.IsLetterOrDigit(stTicketId[6]) &&
				   char.IsLetterOrDigit(stTicketId[7]) &&
				   char.IsLetterOrDigit(stTicketId[8]) &&
				   char.IsLetterOrDigit(stTicketId[9]) &&
				   char.IsLetterOrDigit(stTicketId[10]) &&

				   stTicketId[11] == '-' &&
				   char.IsLetterOrDigit(stTicketId[12]) &&
				   char.IsLetterOrDigit(stTicketId[13]) &&
				   char.IsLetterOrDigit(stTicketId[14]) &&
				   char.IsLetterOrDigit(stTicketId[15]) &&
				   char.IsLetterOrDigit(stTicketId[16]) &&

				   stTicketId[17] == '-' &&
				   char.IsLetterOrDigit(stTicketId[18]) &&
				   char.IsLetterOrDigit(stTicketId[19]) &&
				   char.IsLetterOrDigit(stTicketId[20]) &&
				   char.IsLetterOrDigit(stTicketId[21]) &&
				   char.IsLetterOrDigit(stTicketId[22]) &&

				   stTicketId[23] == '-' &&
				   char.IsLetterOrDigit(stTicketId[24]) &&
				   char.IsLetterOrDigit(stTicketId[25]) &&
				   char.IsLetterOrDigit(stTicketId[26]) &&
				   char.IsLetterOrDigit(stTicketId[27]) &&
				   char.IsLetterOrDigit(stTicketId[28]);
		}
	}
	#endregion
}
