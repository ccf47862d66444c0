using System.Windows.Controls;
using Lanrovel.Setup.Frame.Gui.Content.Install;

namespace Lanrovel.Setup.Frame.Gui.Content.Apply
{
    /// <summary>
    /// The button of the advanced page that starts the installation, as the install button does.
    /// </summary>
    public partial class ApplyControl : UserControl
    {
        public ApplyControl()
        {
            this.UpdateLanguage();
            InitializeComponent();
        }

        public ApplyControl(InstallViewModel viewModel) : this() => this.DataContext = viewModel;
    }
}
