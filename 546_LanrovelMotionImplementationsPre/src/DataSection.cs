using System;
using System.IO;
using System.Diagnostics.CodeAnalysis;

namespace Lanrovel.Motion.Implementations.Presenter
{
    /// <summary>
    /// The DataSection class.
    /// </summary>
    [CLSCompliant(false)]
    public class DataSection
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DataSection"/> class.
        /// </summary>
        public DataSection()
        {
            // Starts empty so Size never reads a null array before compressed data is assigned.
            this.Bytes = new byte[0];
        }

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays")]
        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly")]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        public char[] Identifier { get { return "=S>TSoftSpec".ToCharArray(); } }

        /// <summary>
        /// Gets or sets the bytes.
        /// </summary>
        /// <value>The bytes.</value>
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays")]
        public byte[] Bytes { get; set; }

        /// <summary>
        /// Gets the number of bytes.
        /// </summary>
        public uint Size { get { return (uint)this.Bytes.Length; } }

        /// <summary>
        /// Writes the section to the specified binary writer.
        /// </summary>
        /// <param name="binaryWriter">The binary writer.</param>
        public void WriteContents(BinaryWriter binaryWriter)
        {
            // The layout is identifier, size, then the data, so the eight bytes CheckedDataFile
            // adds to Body.Size cover more than the size field alone.
            binaryWriter.Write(this.Identifier);
            binaryWriter.Write(this.Size);
            binaryWriter.Write(this.Bytes);
        }
    }
}
