/*
 * Code-behind for the license terms view. It calls UpdateLanguage before InitializeComponent, and
 * the overload also binds a TermsViewModel as DataContext.
 */
#region Using...
using System.Windows.Controls;
#endregion

namespace Lanrovel.Setup.Frame.Gui.Content.Terms
{
  /// <summary>
  /// Interaction logik for TermsControl.xaml
  /// </summary>
  public partial class TermsControl : UserControl
  {
    #region  Constructor(s)...
    public TermsControl()
    {
      this.UpdateLanguage();
      this.InitializeComponent();
    }

    public TermsControl(TermsViewModel viewModel)
        : this()
    {
      this.DataContext = viewModel;
    }
    #endregion
  }
}
