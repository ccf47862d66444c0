using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Controls.Controls;

namespace _3S.ElreVia.Safety
{
    /// <summary>
    /// Placeholder
    /// </summary>
    public interface ISafetyNVLEditorTableNode : ISafetyTableNode, ITreeTableNode
    {
        /// <summary>
        /// Placeholder
        /// </summary>
        ISafetyNVLReceiverTableEntry DeclarationEntry { get; set; }
        /// <summary>
        /// Placeholder
        /// </summary>
        StringWithCompareFlags ScfName { get; }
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
