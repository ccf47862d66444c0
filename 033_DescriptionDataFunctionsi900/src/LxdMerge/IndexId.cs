using System;

namespace DescriptionDataFunctions.i900.LxdMerge
{
    /// <summary>
    /// Index / SubIndex-ID
    /// </summary>
    internal class IndexId
    {
        #region Properties

        /// <summary>
        /// Gets the index
        /// </summary>
        internal int Index { get; private set; }

        /// <summary>
        /// Gets the subindex
        /// </summary>
        internal int SubIndex { get; private set; }
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="index">Index for IndexId instance</param>
        /// <param name="subIndex">Subindex for IndexId instance</param>
        internal IndexId(int index, int subIndex)
            : this(index)
        {
            // The chained constructor sets SubIndex to -1 first, and it is then overwritten here.
            SubIndex = subIndex;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="index">Index for IndexId instance</param>
        internal IndexId(int index)
        {
            Index = index;
            // -1 marks that there is no subindex; ToString then prints the index only.
            SubIndex = -1;
        }
        #endregion

        #region ToString

        /// <summary>
        /// Returned formated string in type 0xXXXX:YYY or 0xXXXX
        /// </summary>
        /// <returns>string in format 0xXXXX:YYY or 0xXXXX</returns>
        public override string ToString()
        {
            // Index 0x1A00 with subindex 5 gives "0x1A00:005", and without a subindex gives
            // "0x1A00".
            if (0 <= SubIndex)
            {
                return string.Format("0x{0:X4}:{1:D3}", Index, SubIndex);
            }
            return string.Format("0x{0:X4}", Index);
        }
        #endregion
    }
}
