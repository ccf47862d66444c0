using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Documents;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.UndoManager;

using PELTELOR.ElreVia.SafetyChecker.CodeChecker;

using PELTELOR.ElreVia.Safety.POU;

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
