/*
 * Exposes MoveBackCommand, which asks the view composition passed to the constructor to move back;
 * the command has no CanExecute check, so it is always enabled.
 */
using System.Windows.Input;
using Lanrovel.Setup.Frame.Gui.Contracts;
using Prism.Commands;
using Prism.Mvvm;

namespace Lanrovel.Setup.Frame.Gui.Content.MoveBack
{
  public class MoveBackViewModel : BindableBase
  {
    private readonly IViewComposition composition;
    private readonly DelegateCommand moveBackCommand;

    public MoveBackViewModel(IViewComposition composition)
    {
      this.composition = composition;
      this.moveBackCommand = new DelegateCommand(this.OnMoveBack);
    }

    public ICommand MoveBackCommand
    {
      get
      {
        return this.moveBackCommand;
      }
    }

    private void OnMoveBack()
    {
      this.composition.MoveBack();
    }
  }
}
