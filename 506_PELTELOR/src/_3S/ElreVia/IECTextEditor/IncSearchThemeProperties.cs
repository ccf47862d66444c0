/*
 * Holds optional search box colors; IsInitialized reports whether both differ from Color.Empty.
 */
using System.Drawing;

namespace _3S.ElreVia.IECTextEditor
{
    public class IncSearchThemeProperties
    {
        public Color BackColor = Color.Empty;
        public Color ForeColor = Color.Empty;
        internal bool IsInitialized()
        {
            return BackColor != Color.Empty && ForeColor != Color.Empty;
        }
    }
}
