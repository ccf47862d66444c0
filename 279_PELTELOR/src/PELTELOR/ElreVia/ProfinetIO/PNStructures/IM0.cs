/*
 * Holds record IM0 as read from a device and exposes it as read-only properties for a property
 * grid. Read fills the private fields straight from a ByteData reader in wire order and calls the
 * BlockHeader, IM_Software_Revision and IM_Version readers for the nested parts. The reader must
 * therefore be positioned at the start of the block.
 */
using PELTELOR.ElreVia.ProfinetIO.Scan;
using System;
using System.Text;
using System.ComponentModel;
namespace PELTELOR.ElreVia.ProfinetIO.PNStructures
{
    [ReadOnly(true)]       //no editable properties, ie. Value of product will set separately
    class IM0
    {
        /// <summary>
        /// Hidden from the grid even though it carries the expandable converter.
        /// </summary>
        [Browsable(false)]
        [TypeConverter(typeof(DefaultExpandableObjectConverter))]
        public BlockHeader BlockHeader
        {
            get => _BlockHeader;
            set => _BlockHeader = value;
        }
        private BlockHeader _BlockHeader;

        /// <summary>
        /// The vendor ID arrives as two separate bytes, high then low, and is kept split.
        /// </summary>
        public byte VendorIDHigh
        {
            get => _VendorIDHigh;
            set => _VendorIDHigh= value;
        }
        private byte _VendorIDHigh;

        public byte VendorIDLow
        {
            get => _VendorIDLow;
            set => _VendorIDLow = value;
        }
        private byte _VendorIDLow;

        public string OrderID
        {
            get => _OrderID;
            set => _OrderID = value;
        }
        private string _OrderID;

        public string IM_Serial_Number
        {
            get => _IM_Serial_Number;
            set => _IM_Serial_Number = value;
        }
        private string _IM_Serial_Number;

        public ushort IM_Hardware_Revision
        {
            get => _IM_Hardware_Revision;
            set => _IM_Hardware_Revision = value;
        }
        private ushort _IM_Hardware_Revision;

        /// <summary>
        /// Shown as an expandable node so that its sub-fields appear under it.
        /// </summary>
        [TypeConverter(typeof(DefaultExpandableObjectConverter))]
        public IM_Software_Revision IM_Software_Revision
        {
            get => _IM_Software_Revision;
            set => _IM_Software_Revision = value;
        }
        private IM_Software_Revision _IM_Software_Revision;

        public ushort IM_Revision_Counter
        {
            get => _IM_Revision_Counter;
            set => _IM_Revision_Counter = value;
        }
        private ushort _IM_Revision_Counter;

        public ushort IM_Profile_ID
        {
            get => _IM_Profile_ID;
            set => _IM_Profile_ID = value;
        }
        private ushort _IM_Profile_ID;

        public ushort IM_Profile_Specific_Type
        {
            get => _IM_Profile_Specific_Type;
            set => _IM_Profile_Specific_Type = value;
        }
        private ushort _IM_Profile_Specific_Type;

        [TypeConverter(typeof(DefaultExpandableObjectConverter))]
        public IM_Version IM_Version
        {
            get => _IM_Version;
            set => _IM_Version = value;
        }
        private IM_Version _IM_Version;

        public ushort IM_Supported
        {
            get => _IM_Supported;
            set => _IM_Supported = value;
        }
        private ushort _IM_Supported;

        /// <summary>
        /// After the block header the reads take 54 bytes: 1+1 vendor, 20 order ID, 16 serial
        /// number, 2 hardware revision, 4 software revision, 2 revision counter, 2 profile ID, 2
        /// profile type, 2 IM version and 2 supported. Changing the size of any read shifts every
        /// field after it.
        /// </summary>
        internal static IM0 Read(ByteData byteData)
        {
            IM0 iM0 = new IM0();
            iM0._BlockHeader = BlockHeader.Read(byteData);
            iM0._VendorIDHigh = byteData.ReadByte();
            iM0._VendorIDLow = byteData.ReadByte();
            byte[] orderId = byteData.ReadBytes(20);
            // The order ID keeps any padding bytes, unlike the serial number below, whose trailing
            // spaces are removed.
            iM0._OrderID = Encoding.ASCII.GetString(orderId);
                        
            //16 bytes
            byte[] serialNumber = byteData.ReadBytes(16);
            iM0._IM_Serial_Number = Encoding.ASCII.GetString(serialNumber).TrimEnd(' ');

            iM0._IM_Hardware_Revision = byteData.ReadUInt16();
           
            // Consumes four bytes: the prefix, then three revision bytes.
            iM0.IM_Software_Revision = IM_Software_Revision.Read(byteData);
            
            iM0._IM_Revision_Counter = byteData.ReadUInt16();

            //Generic Device ID = 0xFFFF     PNIO_PROFILE #define PROFINET standard
            //Other ids may apply to subelement PROFIsafe (0x195E), PROFIdrive (0x3A00), ... (PNIO_PROFILE #defines)
            iM0._IM_Profile_ID = byteData.ReadUInt16();

            //correlates to attribute Type  in PNU 65000  (0x0000 to 0xF7FF)    PNIO_PROFILE_SPECIFIC_TYPE #define PROFINET Standard
            //PROFINET over IO-Link is different profile based: 0x0010 ~ 0x0016 (PNIO_PROFILE_SPECIFIC_TYPE #define AL_IOL_(16|64|256)_[IN|OUT])
            //All others are vendor/profile specific types
            iM0._IM_Profile_Specific_Type = byteData.ReadUInt16();

            // Two bytes, major then minor.
            iM0._IM_Version = IM_Version.Read(byteData);

            iM0._IM_Supported = byteData.ReadUInt16();
            return iM0;
        }
    }
}
