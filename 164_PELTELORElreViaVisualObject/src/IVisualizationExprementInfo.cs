using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Interface for exprement information.
    /// </summary>
    [ReleasedInterface]
    public interface IVisualizationExprementInfo
    {
        /// <summary>
        /// Exprement.
        /// </summary>
        IExprement Exprement { get; }
        /// <summary>
        /// Indicates if exprement has been correctly typified.
        /// </summary>
        bool CorrectlyTypified { get; }

        /// <summary>
        /// Contains detailed message if <see cref="CorrectlyTypified"/> is <c>true</c>.
        /// OptionalMessage can be <c>null</c> if <see cref="CorrectlyTypified"/> is <c>false</c>.
        /// </summary>
        IMessage OptionalMessage { get; }
    }
}
