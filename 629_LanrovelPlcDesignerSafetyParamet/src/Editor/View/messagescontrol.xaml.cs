/*
 * Code-behind for the messages view: the constructor only loads the XAML-defined layout through
 * InitializeComponent; its behavior comes from bindings.
 */
using System.Windows.Controls;

namespace Lanrovel.PlcDesigner.SafetyParameterList.Plugin.Editor.View
{
    /// <summary>
    /// Interaction logic for MessagesControl.xaml
    /// </summary>
    public partial class MessagesControl : UserControl
    {
        #region Constructor
        public MessagesControl()
        {
            this.InitializeComponent();
        }
        #endregion
    }
}
