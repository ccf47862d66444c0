using System.Windows.Controls;

namespace Lanrovel.Engineering.Gui.Wpf.CustomControls
{
    /// <summary>
    /// The combo box of the engineering views (the manual device control views name it); no part
    /// held it.
    /// </summary>
    public class CustomComboBox : ComboBox
    {
    }

    /// <summary>
    /// The text box of the engineering views (the manual device control views name it); no part
    /// held it.
    /// </summary>
    public class CustomTextBox : TextBox
    {
    }
}
