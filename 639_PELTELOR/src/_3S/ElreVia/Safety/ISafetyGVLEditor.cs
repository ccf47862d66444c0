using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Documents;

namespace _3S.ElreVia.Safety
{
    /// <summary>
    /// Placeholder
    /// </summary>
    public interface ISafetyGVLEditor : ISafetyPOUEditorExtension
    {
        /// <summary>
        /// Placeholder
        /// </summary>
        IEditorView InterfaceEditorView { get; }
    }
}
