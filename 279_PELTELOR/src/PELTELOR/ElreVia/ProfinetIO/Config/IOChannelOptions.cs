/*
 * Decodes a packed options word into four flags, one per low bit: Sort is bit 0, Bit is bit 1,
 * Byte is bit 2 and GreaterByte is bit 3; for example 0x5 sets Sort and Byte.
 */
namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    internal class IOChannelOptions
    {
        private readonly uint options;

        internal IOChannelOptions(uint options)
        {
            this.options = options;
        }

        internal bool Sort
        {
            get { return (options & 0x1) == 0x1; }
        }

        internal bool Bit
        {
            get { return ((options >> 1) & 0x1) == 0x1; }
        }

        internal bool Byte
        {
            get { return ((options >> 2) & 0x1) == 0x1; }
        }

        internal bool GreaterByte
        {
            get { return ((options >> 3) & 0x1) == 0x1; }
        }
    }
}
