using System;
using System.IO;

namespace ELREVIA.TraceOnlineCommunication
{
    /// <summary>
    /// this class is used to define the reader interface for the individual types
    /// </summary>
    internal interface IValReader
    {
        /// <summary>
        /// Reads the specified Object.
        /// </summary>
        /// <param name="binReader">The BinaryReader.</param>
        /// <returns>The result of binReader.ReadXX()</returns>
        object Read(BinaryReader binReader);
    }

    /// <summary>
    /// This class is used as the base class for all variable reader types.
    /// </summary>
    internal class ValReaderBase
    {
        /// <summary>
        /// Shared by the type-specific readers; when bit access is set, m_nBitOffset gives the
        /// bit's position within the byte that was read.
        /// </summary>
        protected readonly bool m_bBitAccess;
        protected readonly int m_nBitOffset;

        /// <summary>
        /// Initializes a new instance of the <see cref="ValReaderBase"/> class.
        /// </summary>
        /// <param name="bBitAccess">specifies if bit access has to be used</param>
        /// <param name="nBitOffset">the bit-offset of the variable within a byte</param>
        protected ValReaderBase(bool bBitAccess, int nBitOffset)
        {
            m_bBitAccess = bBitAccess;
            m_nBitOffset = nBitOffset;
        }
    }
}
