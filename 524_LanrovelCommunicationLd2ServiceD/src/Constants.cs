using System;

namespace Lanrovel.Communication.Ld2.Service.Driver.Transport.AdsEtherCat
{
    public static class Constants
    {
        public const UInt32 GeneralIndexGroup = 0xF302;
        public const UInt32 IndexOffsetForFile = 0x21890000;

        public const UInt32 IndexGroupECatMasterServerState = 0x00000003; // EtherCat master server state (ECatMasterServerState_enum)
        public const UInt32 IndexOffsetECatMasterServerState = 0x00000100;
        
        public const UInt32 IndexGroupEtherCatSlaveCount = 0x00000006; // Number of slaves
        public const UInt32 IndexOffsetEtherCatSlaveCount = 0x00000000;

        public const UInt32 IndexGroupSlaveIds = 0x00000007; // Slave-IDs
        public const UInt32 IndexOffsetSlaveIds = 0x00000000;

        /// <summary>
        /// The index offset for a vendor ID read is (VendorID &lt;&lt; 8) | SlaveID; with vendor ID
        /// 0x3B and slave 2 that gives 0x3B02.
        /// </summary>
        public const UInt32 IndexGroupVendorId = 0x00000011; // Vendor ID is caculated by IGOffset = (VendorID << 8) | SlaveID

        /// <summary>
        /// The index offset is the slave ID.
        /// </summary>
        public const UInt32 IndexGroupSlaveDevice = 0x00000009; // IOffset: SlaveID

        public const Int32 ScanPort = 65535;

        public const String LanrovelVendorId = "0000003B";

        /// <summary>
        /// Subtraction is done at compile time and yields 15990, which must fit the UInt16 range.
        /// </summary>
        public const UInt16 RawGciIndex = 16150 - 160; // So we get 15990.

        /// <summary>
        /// Shares the value of RawGciIndex, so changing one changes the server port.
        /// </summary>
        public const UInt16 TwinCatServerPort = RawGciIndex; // To get the right port we have to calculate (16150 - 160) = 15990

    }
}
