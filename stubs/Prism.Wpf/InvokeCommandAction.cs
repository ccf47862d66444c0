// Stand-in for Prism's InvokeCommandAction (Prism.Interactivity): a XAML behaviors action that runs its command.
using System.Windows;
using System.Windows.Markup;
using System.Windows.Input;

[assembly: XmlnsDefinition("http://prismlibrary.com/", "Prism.Interactivity")]

namespace Prism.Interactivity
{
    public class InvokeCommandAction : Microsoft.Xaml.Behaviors.TriggerAction
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register(nameof(Command), typeof(ICommand), typeof(InvokeCommandAction));

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        /// <summary>
        /// Unlike Prism's, there is no CommandParameter or TriggerParameterPath: the command always
        /// gets the trigger's parameter unchanged.
        /// </summary>
        protected override void Invoke(object parameter)
        {
            if (Command != null && Command.CanExecute(parameter))
            {
                Command.Execute(parameter);
            }
        }
    }
}
