/*
 * Code-behind for the reboot selection view. It calls UpdateLanguage before InitializeComponent,
 * and the overload chains to that setup before binding the given view model as DataContext.
 */
#region Using
using System.Windows.Controls;
#endregion

namespace Lanrovel.Setup.Frame.Gui.Content.RebootSelection
{
  public partial class RebootSelectionControl : UserControl
  {
    #region Constructor(s)...
    public RebootSelectionControl()
    {
      this.UpdateLanguage();
      this.InitializeComponent();
    }

    public RebootSelectionControl(RebootSelectionViewModel viewmodel)
        : this()
    {
      this.DataContext = viewmodel;
    }
    #endregion
  }
}
