/*
 * Code-behind for the repair information view. It calls UpdateLanguage before InitializeComponent,
 * and the overload also binds a RepairInfoViewModel as DataContext.
 */
#region Using
using System.Windows.Controls;
#endregion

namespace Lanrovel.Setup.Frame.Gui.Content.RepairInfo
{
  /// <summary>
  /// Interaction logik for RepairInfoControl.xaml
  /// </summary>
  public partial class RepairInfoControl : UserControl
  {
    #region Constructor(s)...
    public RepairInfoControl()
    {
      this.UpdateLanguage();
      this.InitializeComponent();
    }

    public RepairInfoControl(RepairInfoViewModel viewModel)
        : this()
    {
      this.DataContext = viewModel;
    }
    #endregion        
  }
}
