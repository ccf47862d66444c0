using _3S.ElreVia.Core.Views;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Documents;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.UndoManager;

using _3S.ElreVia.SafetyChecker.CodeChecker;

using _3S.ElreVia.Safety.POU;

namespace _3S.ElreVia.Safety
{
    /// <summary>
    /// Placeholder
    /// </summary>
    public interface ISafetyPOUEditor : ISafetyPOUEditorExtension, IEditor
    {
        /// <summary>
        /// Placeholder
        /// </summary>
        bool InterfaceActive { get; }
        /// <summary>
        /// Placeholder
        /// </summary>
        bool ImplementationActive { get; }
        /// <summary>
        /// Placeholder
        /// </summary>
        IEditorView InterfaceEditorView { get; }
        /// <summary>
        /// Placeholder
        /// </summary>
        IEditorView ImplementationEditorView { get; }
    }
}
