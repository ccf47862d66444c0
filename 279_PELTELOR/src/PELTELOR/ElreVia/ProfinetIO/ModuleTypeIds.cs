/*
 * Integer type ids for ProfinetIO master, slave and device objects, each with module and submodule
 * levels.
 */
namespace PELTELOR.ElreVia.ProfinetIO
{
    static class ModuleTypeIds
    {
        public const int PNIOMaster = 80;
        public const int PNIOSlave = 81;
        public const int PNIOModule = 82;
        public const int PNIOSubmodule = 84;
        /// <summary>
        /// Device ids are 83, 87 and 86.
        /// </summary>
        public const int PNIODevice = 83;
        public const int PNIODeviceModule = 87;
        public const int PNIODeviceSubmodule = 86;
    }
}
