/*
 * Reports whether a control or any of its parents is sited in design mode, walking up the Parent
 * chain until one is found or the chain ends.
 */
using System.Diagnostics;
using System.Windows.Forms;

namespace VisuUtilities {
    public static class GUIUtils {
        public static bool IsInDesignMode(Control control) {
            Debug.Assert(control != null, "control != null");
            while (control != null) {
                if (control.Site != null && control.Site.DesignMode) {
                    return true;
                }
                control = control.Parent;
            }
            return false;
        }
    }
}
