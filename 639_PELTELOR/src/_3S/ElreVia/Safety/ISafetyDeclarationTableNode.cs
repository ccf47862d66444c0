using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace _3S.ElreVia.Safety
{
    /// <summary>
    /// Placeholder
    /// </summary>
    public interface ISafetyDeclarationTableNode : ISafetyTableNode, ITreeTableNode
    {
        /// <summary>
        /// Placeholder
        /// </summary>
        ISafetyDeclarationTableEntry DeclarationEntry { get; set; }
        /// <summary>
        /// Placeholder
        /// </summary>
        StringWithCompareFlags ScfScope { get; }
        /// <summary>
        /// Placeholder
        /// </summary>
        StringWithCompareFlags ScfName { get; }
        /// <summary>
        /// Placeholder
        /// </summary>
        StringWithCompareFlags ScfType { get; }
        /// <summary>
        /// Placeholder
        /// </summary>
        StringWithCompareFlags ScfInitialValue { get; }
        /// <summary>
        /// Placeholder
        /// </summary>
        StringWithCompareFlags ScfComment { get; }
        /// <summary>
        /// Online value
        /// </summary>
        string OnlineValue { get; set; }
        /// <summary>
        /// Prepared value
        /// </summary>
        string PreparedValue { get; set; }
        /// <summary>
        /// Placeholder
        /// </summary>
        bool Forced { get; set; }
        /// <summary>
        /// Placeholder
        /// </summary>
        int LineNumber { get; set; }
    }
}
