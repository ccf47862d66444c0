// Written from its callers: the print command's look-up of the safety application compare view in front (the
// project compare's view in front holds it as its embedded diff viewer).
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Views;
using _3S.ElreVia.SafetyEditor;

namespace PELTELOR.ElreVia.Safety.Application
{
    public partial class PrintAppDiffViewCommand
    {
        private static SafetyAppDiffViewer GetAppDiffViewerInFront()
        {
            IEditorView view = APEnvironment.Engine.Frame.EditorViewInFront;
            return view != null ? FindDiffViewer(view.Control) : null;
        }

        private static SafetyAppDiffViewer FindDiffViewer(Control control)
        {
            if (control == null)
                return null;
            if (control is SafetyAppDiffViewer)
                return (SafetyAppDiffViewer)control;
            foreach (Control child in control.Controls)
            {
                SafetyAppDiffViewer viewer = FindDiffViewer(child);
                if (viewer != null)
                    return viewer;
            }
            return null;
        }
    }
}
