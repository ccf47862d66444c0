using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Interface for exprement information placeholder.
    /// </summary>
    [ReleasedInterface]
    public interface IVisualizationPlaceholderExprementInfo : IVisualizationExprementInfo
    {
        /// <summary>
        /// Get replace positions.
        /// Exprement linked to <see cref="PELTELOR.ElreVia.VisualObject.IVisualizationExprementInfo.Exprement"/> is replaced in given replace positions.
        /// </summary>
        ICollection<long> ReplacePositions { get; } 

        /// <summary>
        /// Get replaced exprement.
        /// <see cref="PELTELOR.ElreVia.VisualObject.IVisualizationExprementInfo.Exprement"/> is placed at replace positions instead of given exprement.
        /// </summary>
        IExprement ReplacedExprement { get; }
    }
}
