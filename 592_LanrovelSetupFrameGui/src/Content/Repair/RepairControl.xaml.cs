/*
 * Code-behind for the repair view. It calls UpdateLanguage before InitializeComponent, and the
 * overload also binds a RepairViewModel as DataContext.
 */
#region Using
using System.Windows.Controls;
#endregion

namespace Lanrovel.Setup.Frame.Gui.Content.Repair
{
  /// <summary>
  /// Interaction logik for RepairControl.xaml
  /// </summary>
  public partial class RepairControl : UserControl
  {
    #region Constructor(s)...
    public RepairControl()
    {
      this.UpdateLanguage();
      this.InitializeComponent();
    }

    public RepairControl(RepairViewModel viewmodel)
        : this()
    {
      this.DataContext = viewmodel;
    }
    #endregion
  }
}
