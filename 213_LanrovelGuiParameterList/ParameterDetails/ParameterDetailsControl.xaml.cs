using System.Windows.Controls;

namespace Lanrovel.Engineering.Parameters.Gui.Wpf.Controls.ParameterDetails
{
    /// <summary>
    /// Shows the details of the parameter selected in a list. The host calls InitializeComponent
    /// and then sets <see cref="ParameterProperty"/> for each selection.
    /// </summary>
    public partial class ParameterDetailsControl : UserControl
    {
        public ParameterProperty ParameterProperty
        {
            get { return this.DataContext as ParameterProperty; }
            set { this.DataContext = value; }
        }
    }
}
