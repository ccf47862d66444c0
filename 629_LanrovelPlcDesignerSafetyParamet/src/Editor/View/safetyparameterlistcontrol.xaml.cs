/*
 * Code-behind for the safety parameter list view; constructing it just builds the XAML-defined
 * visual tree via InitializeComponent.
 */
using System.Windows.Controls;

namespace Lanrovel.PlcDesigner.SafetyParameterList.Plugin.Editor.View
{
    /// <summary>
    /// Interaction logic for SafetyParameterListControl.xaml
    /// </summary>
    public partial class SafetyParameterListControl : UserControl
    {
        public SafetyParameterListControl()
        {
            InitializeComponent();
        }
    }
}
