/*
 * Gives the reversing-drive test movement one named IndexId for each i950 object it reads or
 * writes, so callers use these names instead of repeating index and subindex numbers.
 */
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Engineering.DeviceI900.Strategies.ManualDeviceControl.ReversingDrive
{
    /// <summary>
    /// The i950 objects of the test movement; each name carries its object index and subindex.
    /// </summary>
    internal static class Parameters
    {
        /// <summary>
        /// Each property builds a new IndexId on every read; the one-argument form leaves the
        /// subindex to the IndexId constructor.
        /// </summary>
        public static IndexId P2822Sub1 => new IndexId(0x2822, 1);

        public static IndexId P2824Pdo => new IndexId(0x2824);

        public static IndexId P2825Mode => new IndexId(0x2825);

        public static IndexId P2921Sub1Start => new IndexId(0x2921, 1);

        public static IndexId P2921Sub2Rev => new IndexId(0x2921, 2);

        public static IndexId P2921Sub3Speed => new IndexId(0x2921, 3);

        public static IndexId P2DD3Sub1Speed => new IndexId(0x2DD3, 1);

        public static IndexId P6040ControlWord => new IndexId(0x6040);

        public static IndexId P6041Status => new IndexId(0x6041);

        public static IndexId P6072TorqueLimit => new IndexId(0x6072);

        public static IndexId P60E0TorqueLimit => new IndexId(0x60E0);

        public static IndexId P60E1TorqueLimit => new IndexId(0x60E1);
    }
}
