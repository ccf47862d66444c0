/*
 * Code-behind for the move-back view; the constructor that takes a MoveBackViewModel sets it as
 * DataContext.
 */
using System.Windows.Controls;

namespace Lanrovel.Setup.Frame.Gui.Content.MoveBack
{
  public partial class MoveBackControl : UserControl
  {
    public MoveBackControl()
    {
      Extensions.UpdateLanguage(this);
      this.InitializeComponent();
    }

    public MoveBackControl(MoveBackViewModel viewModel)
      : this()
    {
      this.DataContext = viewModel;
    }
  }
}
