/*
 * Reads record IM4, keeping only its block header for display and stepping over the signature
 * bytes.
 */
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Scan;
using System.ComponentModel;

namespace PELTELOR.ElreVia.ProfinetIO.PNStructures
{
    [ReadOnly(true)]   //no editable properties, ie. Value of product will set separately
    class IM4
    {
        [Browsable(false)]
        [TypeConverter(typeof(DefaultExpandableObjectConverter))]
        public BlockHeader BlockHeader
        {
            get => _BlockHeader;
            set => _BlockHeader = value;
        }
        private BlockHeader _BlockHeader;

        internal static IM4 Read(ByteData byteData)
        {
            //Current value of signature (IM4_Signature)
            byte[] signature;

            IM4 im4 = new IM4();
            im4.BlockHeader = BlockHeader.Read(byteData);
            // The 54 signature bytes are read only to move the reader past them; the returned
            // object holds just the block header.
            signature = byteData.ReadBytes(54);

            return im4;
        }
    }
}
