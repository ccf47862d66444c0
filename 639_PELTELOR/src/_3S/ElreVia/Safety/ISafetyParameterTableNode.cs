using System.Diagnostics.CodeAnalysis;

using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;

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
