/*
 * Parses a PDInterfaceDataReal block: a header, a length-prefixed station name, a 6-byte MAC
 * address and 12 bytes of IP parameters.
 */
using PELTELOR.ElreVia.ProfinetIO.Scan;

namespace PELTELOR.ElreVia.ProfinetIO.PNStructures
{
    class PDInterfaceDataReal
    {
        internal BlockHeader blockHeader;
        internal byte LengthOwnStationName;
        internal string OwnStationName;
        internal byte[] MACAddressValue;
        internal byte[] IPParameterValue;

        internal static PDInterfaceDataReal Read(ByteData byteData)
        {
            PDInterfaceDataReal pd = new PDInterfaceDataReal();
            pd.blockHeader = BlockHeader.Read(byteData);
            pd.LengthOwnStationName = byteData.ReadByte();
            // The one-byte length read just before decides how many bytes the name takes, so every
            // later field's position depends on it.
            pd.OwnStationName = byteData.ReadString(pd.LengthOwnStationName);

            byteData.Align4();
            pd.MACAddressValue = byteData.ReadBytes(6);

            byteData.Align4();
            pd.IPParameterValue = byteData.ReadBytes(12);

            byteData.Align4();
            return pd;
        }
    }
}
