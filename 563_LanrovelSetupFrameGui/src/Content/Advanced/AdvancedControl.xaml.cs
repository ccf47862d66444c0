using System.Windows.Controls;

namespace Lanrovel.Setup.Frame.Gui.Content.Advanced
{
    /// <summary>
    /// The button that opens the advanced page.
    /// </summary>
    public partial class AdvancedControl : UserControl
    {
        public AdvancedControl()
        {
            this.UpdateLanguage();
            InitializeComponent();
        }

        public AdvancedControl(AdvancedViewModel viewModel) : this() => this.DataContext = viewModel;
    }
}
