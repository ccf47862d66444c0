/*
 * Integer keys 10 through 21, one per constant with no gaps or repeats, so any key in that range
 * maps back to exactly one name.
 */
namespace _3S.ElreVia.ProfinetIO.Online
{
    internal static class ScanParameterID
    {
        internal const int StationName = 10;
        internal const int Mac = 11;
        internal const int IP = 12;
        internal const int SubnetMask = 13;
        internal const int IdentNr = 14;
        internal const int RealIdentificationData = 15;
        internal const int StationType = 16;
        internal const int DataExchange = 17;
        internal const int DCP_DeviceRole = 18;
        internal const int Instance = 19;
        internal const int DefaultGateway = 20;
        internal const int ItemRef = 21;
    }
}
