/*
 * Hosts the license dialog view: it forwards the close callback required by ICloseable to its
 * LicenseDialogViewModel, and triggers that view model's OnLoaded when loaded, except in the
 * designer.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Lanrovel.Setup.Frame.Gui.Contracts;

namespace Lanrovel.Setup.Frame.Gui.Content.LicenseDialog
{
  public partial class LicenseDialogControl : UserControl, ICloseable
  {
    public LicenseDialogControl()
    {
      Extensions.UpdateLanguage(this);
      this.InitializeComponent();
    }

    public LicenseDialogControl(LicenseDialogViewModel viewModel)
      : this()
    {
      this.DataContext = viewModel;
    }

    private LicenseDialogViewModel ViewModel
    {
      get
      {
        // Hard cast: a DataContext of another type throws InvalidCastException.
        return (LicenseDialogViewModel)this.DataContext;
      }
    }

    public void SetCloseCallback(System.Action cb)
    {
      this.ViewModel.SetCloseCallback(cb);
    }

    private void UserControl_Loaded(object sender, RoutedEventArgs e)
    {
      if (DesignerProperties.GetIsInDesignMode(this))
        return;
      this.ViewModel.OnLoaded();
    }
  }
}
