/*
 * Declares the view contract that links a ladder editor to the core; Initialize receives the
 * editor and the implementation object provider.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ELREVIA.LadderEditor
{
    /// <summary>
    /// verbindet Editor mit Core
    /// </summary>
    [ReleasedInterface]
    public interface ILadderEditor : IEditorView
    {
        void Initialize(IEditor pouEditor, ILadderImplementationObjectProvider implObjectProvider);
        /// <summary>
        /// The result is typed as object, so callers must cast it themselves.
        /// </summary>
        object GetImplementationObject(bool bToModify);
    }
}
