using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.Core.Documents;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Controls.Controls;

namespace _3S.ElreVia.Safety
{
    /// <summary>
    /// Placeholder
    /// </summary>
    public interface ISafetyTableNode 
    {
        /// <summary>
        /// Placeholder
        /// </summary>
        ISafetyTableEntry Entry { get; }
        /// <summary>
        /// Placeholder
        /// </summary>
        /// <param name="nIndex"></param>
        /// <returns></returns>
        StringWithCompareFlags GetColumnValueByIndex( int nIndex );
        /// <summary>
        /// Placeholder
        /// </summary>
        /// <returns></returns>
        StringWithCompareFlags[] GetColumnContentsToCompare();
        /// <summary>
        /// Placeholder
        /// </summary>
        CompareFlags LineFlags { get; set; }
        /// <summary>
        /// Placeholder
        /// </summary>
        /// <param name="bChanged"></param>
        /// <param name="bInserted"></param>
        void SetFlags( bool bChanged, bool bInserted );
        /// <summary>
        /// Placeholder
        /// </summary>
        void ResetAllFlags();
    }
}
