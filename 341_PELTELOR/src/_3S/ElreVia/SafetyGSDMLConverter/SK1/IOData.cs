/*
 * Mutable holder that the converter's caller fills with a submodule's input and output channel
 * lists and its structure description version and CRC; the converter copies it before use.
 */
using PELTELOR.ElreVia.ProfinetIO.ExternalConverter;

namespace _3S.ElreVia.SafetyGSDMLConverter.SK1
{
    [ConditionalActivateMessages("AP.Safety")]
    class IOData : IIoData
    {
        public uint IoStructureDescCRC { get; set; }

        public byte IoStructureDescVersion { get; set; }

        public IDataItemList Inputs { get; private set; }

        public IDataItemList Outputs { get; private set; }

        internal IOData()
        {
            Inputs = new IODataList();
            Outputs = new IODataList();
        }
    }
}
