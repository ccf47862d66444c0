/*
 * Snapshot of I/O data taken by the converter before validation. InitData copies the header values
 * and rebuilds every input and output item as a new IODataItem. GetIOConfigBytes reduces the item
 * lists to one type byte per item for hashing.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.ProfinetIO.ExternalConverter;

namespace _3S.ElreVia.SafetyGSDMLConverter.SK1
{
    [ConditionalActivateMessages("AP.Safety")]
    class IODataInternal
    {
        public uint IoStructureDescCRC { get; set; }
        public byte IoStructureDescVersion { get; set; }
        public IODataList Inputs { get; private set; }
        public IODataList Outputs { get; private set; }

        internal IODataInternal()
        {
            Inputs = new IODataList();
            Outputs = new IODataList();
        }

        /// <summary>
        /// Inputs come first, then outputs, each item written as its data type cast to a byte. For
        /// example, two inputs and one output give three bytes, and empty lists give an empty list.
        /// </summary>
        internal List<byte> GetIOConfigBytes()
        {
            List<byte> dummyParamData = new List<byte>();
            foreach (IDataItem item in Inputs)
            {
                dummyParamData.Add((byte)item.DataType);
            }

            foreach (IDataItem item in Outputs)
            {
                dummyParamData.Add((byte)item.DataType);
            }

            return dummyParamData;
        }

        /// <summary>
        /// Each item is cast to IODataItem and copied through its InitData, so the snapshot shares
        /// neither item objects nor bit dictionaries with the source. Items are appended, so a
        /// second call on the same instance would add them again.
        /// </summary>
        internal void InitData(IIoData other)
        {
            this.IoStructureDescCRC = other.IoStructureDescCRC;
            this.IoStructureDescVersion = other.IoStructureDescVersion;

            foreach (IDataItem item in other.Inputs)
            {
                IODataItem ioDataItem = new IODataItem();
                ioDataItem.InitData(item as IODataItem);
                this.Inputs.Add(ioDataItem);
            }

            foreach (IDataItem item in other.Outputs)
            {
                IODataItem ioDataItem = new IODataItem();
                ioDataItem.InitData(item as IODataItem);
                this.Outputs.Add(ioDataItem);
            }
        }
    }

}
