/*
 * Code-behind for the license view: when its load handler runs, it asks a LicenseViewModel found
 * in DataContext to refresh its texts, and skips this when none is set.
 */
using System.Windows;
using System.Windows.Controls;

namespace Lanrovel.Setup.Frame.Gui.Content.License
{
  public partial class LicenseControl : UserControl
  {
    public LicenseControl()
    {
      Extensions.UpdateLanguage(this);
      this.InitializeComponent();
    }

    public LicenseControl(LicenseViewModel viewModel)
      : this()
    {
      this.DataContext = viewModel;
    }

    private void UserControl_Loaded(object sender, RoutedEventArgs e)
    {
      LicenseViewModel viewModel = this.DataContext as LicenseViewModel;
      viewModel?.OnLoaded();
    }
  }
}
