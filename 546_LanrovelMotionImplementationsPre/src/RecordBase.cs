using System;
using System.IO;
using System.Diagnostics.CodeAnalysis;

namespace Lanrovel.Motion.Implementations.Presenter
{
    /// <summary>
    /// The RecordBase class.
    /// </summary>
    [CLSCompliant(false)]
    public abstract class RecordBase
    {
        /// <summary>
        /// The Size field is only 16 bits, while SizeExtended holds 32-bit values.
        /// </summary>
        private ushort size;
        private uint sizeExtended;
        private uint index;
        private double lastAccessDateTime;
        private double lastWriteAccessDateTime;
        private double creationDateTime;
        private double offset;
        private uint attributes;

        /// <summary>
        /// Initializes a new instance of the <see cref="RecordBase"/> class.
        /// </summary>
        /// <param name="size">The size.</param>
        /// <param name="sizeExtended">The size extended.</param>
        /// <param name="index">The index.</param>
        /// <param name="lastAccessDateTime">The last access date time.</param>
        /// <param name="lastWriteAccessDateTime">The last write access date time.</param>
        /// <param name="creationDateTime">The creation date time.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="attributes">The attributes.</param>
        protected RecordBase(ushort size, uint sizeExtended, uint index, double lastAccessDateTime, double lastWriteAccessDateTime, double creationDateTime, double offset, uint attributes)
        {
            this.Size = size;
            this.SizeExtended = sizeExtended;
            this.Index = index;
            this.LastAccess = lastAccessDateTime;
            this.LastWriteAccess = lastWriteAccessDateTime;
            this.Creation = creationDateTime;
            this.Offset = offset;
            this.Attributes = attributes;
        }

        /// <summary>
        /// Gets the length of the record.
        /// </summary>
        public abstract uint Length { get; }

        /// <summary>
        /// Gets the label.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays")]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        public char[] Label { get { return "=S=LENZEMOTION=M=".ToCharArray(); } }

        /// <summary>
        /// Gets the size.
        /// </summary>
        public ushort Size { get { return this.size; } private set { this.size = value; } }

        /// <summary>
        /// Gets the default length.
        /// </summary>
        public virtual uint DefaultLength { get { return (uint)ConstantTable.Get2(18); } }

        /// <summary>
        /// Gets the size of the extended header.
        /// </summary>
        public uint SizeExtended { get { return this.sizeExtended; } private set { this.sizeExtended = value; } }

        /// <summary>
        /// Index, the four doubles and Attributes are written in WriteRecord's field order, which
        /// is not the order of the constructor parameters.
        /// </summary>
        public uint Index { get { return this.index; } private set { this.index = value; } }

        public double LastAccess { get { return this.lastAccessDateTime; } private set { this.lastAccessDateTime = value; } }

        public double LastWriteAccess { get { return this.lastWriteAccessDateTime; } private set { this.lastWriteAccessDateTime = value; } }

        public double Creation { get { return this.creationDateTime; } private set { this.creationDateTime = value; } }

        public double Offset { get { return this.offset; } private set { this.offset = value; } }

        public uint Attributes { get { return this.attributes; } private set { this.attributes = value; } }

        /// <summary>
        /// Writes the record to the specified binary writer.
        /// </summary>
        /// <param name="binaryWriter">The binary writer.</param>
        public void WriteRecord(BinaryWriter binaryWriter)
        {
            // Field order is the on-disk layout. Creation is written before LastWriteAccess,
            // although the constructor takes LastWriteAccess first.
            binaryWriter.Write(this.Label);
            binaryWriter.Write(this.Size);
            // Written as DefaultLength, which subclasses may override, and separate from Length,
            // which comes last.
            binaryWriter.Write(this.DefaultLength);
            binaryWriter.Write(this.SizeExtended);
            binaryWriter.Write(this.Index);
            binaryWriter.Write(this.LastAccess);
            binaryWriter.Write(this.Creation);
            binaryWriter.Write(this.LastWriteAccess);
            binaryWriter.Write(this.Offset);
            binaryWriter.Write(this.Attributes);
            binaryWriter.Write(this.Length);
        }
    }
}
