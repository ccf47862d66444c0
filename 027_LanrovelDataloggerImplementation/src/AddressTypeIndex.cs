using System;
using System.Globalization;
using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;

namespace Lanrovel.Datalogger.Implementations.Adapters
{
    /// <summary>
    /// Class to store the Index value
    /// </summary>
    public sealed class AddressTypeIndex : ISourceAddressType
    {
        /// <summary>
        /// Address Module ID
        /// </summary>
        private int addressModuleId;

        /// <summary>
        /// Address Element Number
        /// </summary>
        private uint addressElementNumber;

        /// <summary>
        /// Initializes a new instance of the <see cref="AddressTypeIndex"/> class.
        /// </summary>
        /// <param name="addressModuleId">As Integer</param>
        /// <param name="addressElementNumber">As uint</param>
        public AddressTypeIndex(int addressModuleId, uint addressElementNumber)
        {
            // Module ID is kept signed and element number unsigned to fit the Address1 and
            // Address2 slots of ISourceAddressType.
            this.addressModuleId = addressModuleId;
            this.addressElementNumber = addressElementNumber;
        }

        /// <summary>
        /// Gets the module ID
        /// </summary>
        public int ModuleId { get { return this.addressModuleId; } }

        /// <summary>
        /// Gets the Module ID
        /// </summary>
        int ISourceAddressType.Address1
        {
            get
            {
                return this.ModuleId;
            }
        }

        /// <summary>
        /// Gets the Element Number
        /// </summary>
        public uint ElementNumber { get { return this.addressElementNumber; } }

        /// <summary>
        /// Gets the Element Number
        /// </summary>
        uint ISourceAddressType.Address2
        {
            get
            {
                return this.ElementNumber;
            }
        }

        /// <summary>
        /// Gets the IndexValue
        /// </summary>
        public int Index
        {
            get
            {
                // Always 2 for this address kind, against 0 for code/subcode addresses, so the
                // value marks which kind a variable uses.
                return 2;
            }
        }

        /// <summary>
        /// Gets the Display Address 1 (Module ID)
        /// </summary>
        public string DisplayAddress1
        {
            get
            {
                // The shown address is 0x5FFF minus the module ID, in hex without padding: module
                // ID 0x10 shows as "0x5FEF"; an ID above 0x5FFF gives a negative difference.
                return string.Format(CultureInfo.InvariantCulture, "0x{0:X}", 0x5FFF - this.ModuleId);
            }
        }

        /// <summary>
        /// Gets the Display Address 2 (Element Number)
        /// </summary>
        public string DisplayAddress2 { get { return this.ElementNumber.ToString(CultureInfo.InvariantCulture); } }

        /// <summary>
        /// Method to update the Variable address.
        /// </summary>
        /// <param name="address1">Module ID</param>
        /// <param name="address2">Element Number</param>
        public void UpdateVariableAddress(int address1, uint address2)
        {
            // The instance is changed in place, so every holder of this address sees the update.
            this.addressModuleId = address1;
            this.addressElementNumber = address2;
        }

        /// <summary>
        /// Overriden method.
        /// </summary>
        /// <returns>Formated String</returns>
        public override string ToString()
        {
            // Unlike DisplayAddress1, this prints the raw module ID as four-digit hex, e.g. 16 and
            // 3 give "0x0010:3".
            return string.Format(CultureInfo.InvariantCulture, "0x{0:X4}:{1:D}", this.addressModuleId, this.addressElementNumber);
        }
    }
}
