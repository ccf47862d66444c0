/*
 * Holds the values, bit masks and parameter addresses used by the open-loop strategy. The masks
 * are int, so they combine with ushort words after promotion. Each address property builds a new
 * IndexId on every access.
 */
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Engineering.DeviceI900.Strategies.ManualDeviceControl.ManualOpenLoop
{
    internal static class Parameters
    {
        public const byte V2822Sub1EnableInverter = 1;

        public const sbyte V6060CiAOperationModeForOpenLoop = (-13);

        public const ushort ValueUndervoltage = 12832;//dec
        public const int MaskBit12 = 4096;//dec
        public const int MaskBit15 = 32768;//dec
        public const int MaskBit2 = 0b100;
        public const int MaskBit3 = 0b1000;
        public const int MaskBit4 = 0b1_0000;
        public const int MaskBit5 = 0b10_0000;
        public const int MaskBit6 = 0b100_0000;
        public const int MaskBit8 = 0b1_0000_0000;
        /// <summary>
        /// Covers bits 0, 1 and 2 together (value 7), used to test whether all three are set at
        /// once.
        /// </summary>
        public const int MaskBits012 = 0b111;

        public static IndexId P2822Sub1 => new IndexId(0x2822, 0x01);

        /// <summary>
        /// Built with the index only, unlike P2822Sub1, which also gives subindex 1.
        /// </summary>
        public static IndexId P2824Pdo => new IndexId(0x2824);

        public static IndexId P2C67IfExistsThenAvailable => new IndexId(0x2C67);

        public static IndexId P603fErrorCode => new IndexId(0x603F);

        public static IndexId P6040ControlWord => new IndexId(0x6040);

        public static IndexId P6041Status => new IndexId(0x6041);

        public static IndexId P6060OperationMode => new IndexId(0x6060);
    }
}
