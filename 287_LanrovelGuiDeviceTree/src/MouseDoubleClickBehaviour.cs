/*
 * Lets XAML attach a command, and an optional parameter, to any Control, and runs that command
 * when a selected TreeViewItem inside the control is double-clicked. Changing the Command value
 * subscribes or unsubscribes the shared static double-click handler. That handler reads both
 * attached values from the control when the click happens, so the command and parameter in force
 * at click time are used.
 */
namespace Lanrovel.Gui.DeviceTree
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    public static class MouseDoubleClickBehaviour
    {
        public static void SetCommand(DependencyObject target, ICommand value)
        {
            target.SetValue(CommandProperty, value);
        }

        public static ICommand GetCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(CommandProperty);
        }

        public static void SetCommandParameter(DependencyObject target, object value)
        {
            target.SetValue(CommandParameterProperty, value);
        }

        public static object GetCommandParameter(DependencyObject target)
        {
            return target.GetValue(CommandParameterProperty);
        }

        /// <summary>
        /// Only transitions between null and non-null change the subscription, so replacing one
        /// command with another keeps the single existing subscription. Targets that are not a
        /// Control are ignored.
        /// </summary>
        private static void CommandChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            if (target is Control control)
            {
                if (e.NewValue != null && e.OldValue == null)
                {
                    control.MouseDoubleClick += OnMouseDoubleClick;
                }
                else if (e.NewValue == null && e.OldValue != null)
                {
                    control.MouseDoubleClick -= OnMouseDoubleClick;
                }
            }
        }

        private static void OnMouseDoubleClick(object sender, RoutedEventArgs e)
        {
            // TreeViewItems raise the double click event with a separate event (which raises the treeviewitems
            // "selected" status to "true"), so the following check is necessary to prevent activation of
            // devices that are not selected.
            if (e.Source is TreeViewItem treeViewItem && treeViewItem.IsSelected)
            {
                var control = sender as Control;
                var command = (ICommand)control.GetValue(CommandProperty);
                var commandParameter = control.GetValue(CommandParameterProperty);
                // Marking the event handled reports the double-click as consumed once the command
                // has run.
                command.Execute(commandParameter);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Changes to this property go through CommandChanged, which is what connects the control's
        /// double-click to the command.
        /// </summary>
        public static DependencyProperty CommandProperty =
            DependencyProperty.RegisterAttached(
                "Command",
                typeof(ICommand),
                typeof(MouseDoubleClickBehaviour),
                new UIPropertyMetadata(CommandChanged));

        /// <summary>
        /// The default is null, so the command receives a null parameter unless one is set.
        /// </summary>
        public static DependencyProperty CommandParameterProperty =
            DependencyProperty.RegisterAttached(
                "CommandParameter",
                typeof(object),
                typeof(MouseDoubleClickBehaviour),
                new UIPropertyMetadata(null));
    }
}
