using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace _3S.ElreVia.Safety
{
    /// <summary>
    /// Placeholder
    /// </summary>
    public interface ISafetyParameterTableNode : ISafetyTableNode, ITreeTableNode
    {
        /// <summary>
        /// Placeholder
        /// </summary>
        ISafetyLogicalIOParamEntry ParameterEntry { get; set; }
    }
}
