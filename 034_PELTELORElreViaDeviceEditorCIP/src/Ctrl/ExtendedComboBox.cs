using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorCIP.Ctrl
{
    /// <summary>The combo box of the connection forms (written from its callers: a plain WinForms combo box).</summary>
    public class ExtendedComboBox : ComboBox
    {
    }
}
