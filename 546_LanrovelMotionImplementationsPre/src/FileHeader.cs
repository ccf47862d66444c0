using System;
using System.IO;
using System.Diagnostics.CodeAnalysis;

namespace Lanrovel.Motion.Implementations.Presenter
{
    /// <summary>
    /// The FileHeader class.
    /// </summary>
    [CLSCompliant(false)]
    public class FileHeader
    {
        /// <summary>
        /// Set only in the constructor; WriteHeader writes it right after the header size.
        /// </summary>
        private readonly uint formatId;

        /// <summary>
        /// Initializes a new instance of the <see cref="FileHeader"/> class.
        /// </summary>
        /// <param name="formatId">The format ID.</param>
        /// <param name="note">The note.</param>
        /// <param name="flags">The flags.</param>
        /// <param name="reserved">The reserved value.</param>
        public FileHeader(uint formatId, char[] note, uint flags, uint reserved)
        {
            this.formatId = formatId;
            this.Note = note;
            this.Flags = flags;
            this.Reserved = reserved;
        }

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays")]
        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly")]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        public char[] Identifier { get { return "=S=SYSTEM=M=".ToCharArray(); } }

        /// <summary>
        /// Gets the size of the header.
        /// </summary>
        /// <value>The size of the header.</value>
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        public uint HeaderSize { get { return (uint)ConstantTable.Get2(17); } }

        /// <summary>
        /// Gets the format ID.
        /// </summary>
        /// <value>The format ID.</value>
        public uint FormatId { get { return this.formatId; } }

        /// <summary>
        /// Gets the bytes of a new unique ID.
        /// </summary>
        /// <value>The unique ID bytes.</value>
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays")]
        public byte[] GuidBytes
        {
            // Each read creates a new ID, so every write produces a different ID and the checksum
            // changes with it.
            get { return Guid.NewGuid().ToByteArray(); }
        }

        /// <summary>
        /// Gets the current time in seconds since 1970.
        /// </summary>
        /// <value>The time stamp.</value>
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        public uint TimestampSeconds
        {
            get
            {
                DateTime unixStart = new DateTime(1970, 1, 1);
                // Uses UTC, as ReadTimestamp treats the stored value as UTC.
                // The cast to uint wraps or fails for times before 1970.
                return (uint)DateTime.UtcNow.Subtract(unixStart).TotalSeconds;
            }
        }

        /// <summary>
        /// Gets the note.
        /// </summary>
        /// <value>The note.</value>
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays")]
        public char[] Note { get; private set; }

        /// <summary>
        /// Gets the flags.
        /// </summary>
        /// <value>The flags.</value>
        public uint Flags { get; private set; }

        /// <summary>
        /// Gets the reserved value.
        /// </summary>
        /// <value>The reserved value.</value>
        public uint Reserved { get; private set; }

        /// <summary>
        /// Writes the header to the specified binary writer.
        /// </summary>
        /// <param name="binaryWriter">The binary writer.</param>
        public void WriteHeader(BinaryWriter binaryWriter)
        {
            // The field order here is the file layout. HeaderSize is a fixed value that does not
            // depend on the length of Note, so Note's length has to match the space that value
            // allows for.
            binaryWriter.Write(this.Identifier);
            binaryWriter.Write(this.HeaderSize);
            binaryWriter.Write(this.FormatId);
            binaryWriter.Write(this.GuidBytes);
            binaryWriter.Write(this.TimestampSeconds);
            binaryWriter.Write(this.Note);
            binaryWriter.Write(this.Flags);
            binaryWriter.Write(this.Reserved);
            // Eight zero words, 32 bytes, pad the header out to the end of its fixed area.
            binaryWriter.Write((uint)0x00000000);
            binaryWriter.Write((uint)0x00000000);
            binaryWriter.Write((uint)0x00000000);
            binaryWriter.Write((uint)0x00000000);
            binaryWriter.Write((uint)0x00000000);
            binaryWriter.Write((uint)0x00000000);
            binaryWriter.Write((uint)0x00000000);
            binaryWriter.Write((uint)0x00000000);
        }
    }
}
