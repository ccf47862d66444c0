using System.Windows.Input;
using Lanrovel.Setup.Frame.Gui.Contracts;
using Prism.Commands;
using Prism.Mvvm;

namespace Lanrovel.Setup.Frame.Gui.Content.Advanced
{
    /// <summary>
    /// Opens the advanced page, where the packages are listed before they are applied.
    /// </summary>
    public class AdvancedViewModel : BindableBase
    {
        public AdvancedViewModel(IViewComposition composition)
        {
            this.AdvancedCommand = new DelegateCommand(() => composition.ComposeView(ViewCompositionType.Advanced));
        }

        public ICommand AdvancedCommand { get; }
    }
}
