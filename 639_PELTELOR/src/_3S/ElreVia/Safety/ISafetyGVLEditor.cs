using System.Diagnostics.CodeAnalysis;

using _3S.ElreVia.Core.Views;
using _3S.ElreVia.Core.Documents;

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
