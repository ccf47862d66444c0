/*
 * The component constants are single-bit flags from 1 to 128, so they combine with bitwise OR into
 * one ushort mask; for example, internal CU plus FPGA is 1 | 128 = 129.
 */
namespace Lanrovel.Engineering.Firmware.Contracts.Model
{
    public class GeneralFirmwareTypes
    {
        public const ushort CCompInternalCu             = 1;
        public const ushort CCompExternalCu             = 2;
        public const ushort CCompInternalBu             = 4;
        public const ushort CCompInternalCu2            = 8;
        public const ushort CCompInternalMci1           = 16;
        public const ushort CCompInternalMci2           = 32;
        public const ushort CCompEeprom                 = 64;
        public const ushort CCompFpga                   = 128;

        public const int    CStructSizeInfoForLoader     = 44;
        public const int    CStructSizeInfoForLoaderRev2 = 100;
        /// <summary>
        /// At 64, this offset falls inside the 100-size revision 2 layout but past the end of the
        /// 44-size layout.
        /// </summary>
        public const int    COffsetToRequestPlatform     = 64;
    }
}
