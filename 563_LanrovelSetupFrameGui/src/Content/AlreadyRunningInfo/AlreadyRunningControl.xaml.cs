using System.Windows.Controls;

namespace Lanrovel.Setup.Frame.Gui.Content.AlreadyRunningInfo
{
    /// <summary>
    /// Tells that another setup is running already.
    /// </summary>
    public partial class AlreadyRunningControl : UserControl
    {
        public AlreadyRunningControl()
        {
            this.UpdateLanguage();
            InitializeComponent();
        }
    }
}
