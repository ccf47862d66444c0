/*
 * Holds a raw stack frame's size, a pointer value and its bytes; Data returns a copy cut to Size.
 */
using System;

namespace PELTELOR.ElreVia.OnlineManager.ApplicationDataLoader
{
#pragma warning disable S1104 // Fields should not have public accessibility
    internal class RawStackFrame
    {
        public uint Size { get; set; } = uint.MaxValue;
        public object Pointer { get; set; } = 0;
        private byte[] _data;

        /// <summary>
        /// Size must not exceed the stored array's length when Data is read, or Array.Copy throws.
        /// </summary>
        public byte[] Data
        {
            get
            {
                var data = new byte[Size];
                Array.Copy(_data, data, Size);
                return data;
            }

            set { _data = value; }
        }
    }
#pragma warning restore S1104 // Fields should not have public accessibility
}
