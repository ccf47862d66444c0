/*
 * Code-behind for the removal view. It calls UpdateLanguage before InitializeComponent, and the
 * overload also binds a RemoveViewModel as DataContext.
 */
#region Using
using System.Windows.Controls;
#endregion

namespace Lanrovel.Setup.Frame.Gui.Content.Remove
{
  /// <summary>
  /// Interaction logik for RemoveControl.xaml
  /// </summary>
  public partial class RemoveControl : UserControl
  {
    #region Constructor(s)...
    public RemoveControl()
    {
      this.UpdateLanguage();
      this.InitializeComponent();
    }

    public RemoveControl(RemoveViewModel viewModel)
        : this()
    {
      this.DataContext = viewModel;
    }
    #endregion
  }
}
