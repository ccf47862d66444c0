/*
 * Code-behind for the progress view. It calls UpdateLanguage before InitializeComponent and can
 * take a ProgressViewModel as its DataContext. It sets the view model's IsVisible flag to true
 * when the control is loaded and to false when it is unloaded.
 */
#region Using
using System.Windows;
using System.Windows.Controls;
#endregion

namespace Lanrovel.Setup.Frame.Gui.Content.Progress
{
  /// <summary>
  /// Interaction logik for ProgressControl.xaml
  /// </summary>
  public partial class ProgressControl : UserControl
  {
    #region Constructor(s)...
    public ProgressControl()
    {
      this.UpdateLanguage();
      this.InitializeComponent();
    }

    public ProgressControl(ProgressViewModel viewModel)
      : this()
    {
      this.DataContext = viewModel;
    }
    #endregion

    #region Element Access...
    /// <summary>
    /// The cast requires DataContext to hold a ProgressViewModel whenever the Loaded and Unloaded
    /// handlers run.
    /// </summary>
    private ProgressViewModel ViewModel => (ProgressViewModel)this.DataContext;
    
    private void UserControl_Loaded(object sender, RoutedEventArgs e)
    {
      this.ViewModel.IsVisible = true;
    }

    private void UserControl_Unloaded(object sender, RoutedEventArgs e)
    {
      this.ViewModel.IsVisible = false;
    }
    #endregion
  }
}
