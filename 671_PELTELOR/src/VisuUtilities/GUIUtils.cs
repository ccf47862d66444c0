using System.Windows.Forms;

namespace VisuUtilities
{
    /// <summary>
    /// This class provides some common gui relevant functions.
    /// </summary>
    public static class GUIUtils
    {
        /// <summary>
        /// Determines the design mode of an information control.
        /// </summary>
        /// <param name="control">control to check</param>
        /// <returns>true if in design mode; false otherwise</returns>
        public static bool IsInDesignMode(Control control)
        {
            // In release builds the assert is absent, and a null control simply returns false.
            System.Diagnostics.Debug.Assert(control != null, "control != null");

            // Walks up the parent chain, so a control without a site of its own counts as in
            // design mode when an ancestor's site is.
            while (control != null)
            {
                if (control.Site != null && control.Site.DesignMode)
                {
                    return true;
                }
                control = control.Parent;
            }

            return false;
        }
    }
}
