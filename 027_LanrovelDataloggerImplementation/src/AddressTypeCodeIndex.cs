using System.Globalization;
using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;

namespace Lanrovel.Datalogger.Implementations.Adapters
{
    /// <summary>
    /// Class to store the code index value
    /// </summary>
    public sealed class AddressTypeCodeIndex : ISourceAddressType
    {
        /// <summary>
        /// Stores Code value
        /// </summary>
        private int code;

        /// <summary>
        /// Stores Subcode value
        /// </summary>
        private uint subcode;

        /// <summary>
        /// Initializes a new instance of the <see cref="AddressTypeCodeIndex"/> class.
        /// </summary>
        /// <param name="code">As Integer</param>
        /// <param name="subCode">As uint</param>
        public AddressTypeCodeIndex(int code, uint subCode)
        {
            // The code is kept as a signed int and the subcode as uint, matching the two address
            // slots of ISourceAddressType; no range check is made here.
            this.code = code;
            this.subcode = subCode;
        }

        /// <summary>
        /// Gets the Code value
        /// </summary>
        int ISourceAddressType.Address1
        {
            get
            {
                return this.code;
            }
        }

        /// <summary>
        /// Gets the Code value
        /// </summary>
        public uint Code
        {
            get
            {
                // A negative code wraps on this cast, so -1 reads back as 4294967295 while
                // Address1 still returns -1.
                return (uint)this.code;
            }
        }

        /// <summary>
        /// Gets the Subcode value
        /// </summary>
        uint ISourceAddressType.Address2
        {
            get
            {
                return this.subcode;
            }
        }

        /// <summary>
        /// Gets the Subcode value
        /// </summary>
        public uint SubCode { get { return this.subcode; } }

        /// <summary>
        /// Gets the IndexValue
        /// </summary>
        public int Index
        {
            get
            {
                // Always 0 for code/subcode addresses, whereas AddressTypeIndex always reports 2;
                // callers can tell the two address kinds apart by this value.
                return 0;
            }
        }

        /// <summary>
        /// Gets the Display Address 1 (Code)
        /// </summary>
        public string DisplayAddress1 { get { return this.code.ToString(CultureInfo.InvariantCulture); } }

        /// <summary>
        /// Gets the Display Address 2 (Subcode)
        /// </summary>
        public string DisplayAddress2 { get { return this.subcode.ToString(CultureInfo.InvariantCulture); } }

        /// <summary>
        /// Method to update the Variable address.
        /// </summary>
        /// <param name="address1">Code Value</param>
        /// <param name="address2">Sub Code Value</param>
        public void UpdateVariableAddress(int address1, uint address2)
        {
            // The instance is mutable, so anything holding it sees the new code and subcode at
            // once.
            this.code = address1;
            this.subcode = address2;
        }

        /// <summary>
        /// Overriden method.
        /// </summary>
        /// <returns>Formated String</returns>
        public override string ToString()
        {
            // Code is padded to five digits and subcode to three, e.g. code 42, subcode 7 gives
            // "C00042:007"; longer values are printed in full, not cut.
            return string.Format(CultureInfo.InvariantCulture, "C{0:D5}:{1:D3}", this.code, this.subcode);
        }
    }
}
