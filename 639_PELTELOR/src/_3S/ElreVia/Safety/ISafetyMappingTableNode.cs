using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace _3S.ElreVia.Safety
{
    /// <summary>
    /// Placeholder
    /// </summary>
    public interface ISafetyMappingTableNode : ISafetyTableNode, ITreeTableNode
    {
        /// <summary>
        /// Placeholder
        /// </summary>
        ISafetyLogicalIOMappingEntry MappingEntry { get; set; }
    }
}
