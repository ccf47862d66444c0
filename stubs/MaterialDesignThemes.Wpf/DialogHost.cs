// Stand-in for the MaterialDesignThemes.Wpf dialog host: shows one dialog content at a time in a window over the
// main window; the session's Close ends it and hands its result to the awaiting caller.
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace MaterialDesignThemes.Wpf
{
    /// <summary>
    /// Each dialog here opens in its own owned window rather than inside a DialogHost control, and
    /// closing that window ends the session with a null result.
    /// </summary>
    public delegate void DialogOpenedEventHandler(object sender, DialogOpenedEventArgs eventArgs);

    public class DialogOpenedEventArgs : RoutedEventArgs
    {
        public DialogOpenedEventArgs(DialogSession session)
        {
            Session = session;
        }

        public DialogSession Session { get; }
    }

    public class DialogSession
    {
        private readonly Window window;
        private readonly TaskCompletionSource<object> result = new TaskCompletionSource<object>();

        internal DialogSession(Window window)
        {
            this.window = window;
            window.Closed += (s, e) => Close(null);
        }

        public bool IsEnded { get; private set; }

        internal Task<object> Task => result.Task;

        public void Close() => Close(null);

        public void Close(object parameter)
        {
            if (IsEnded)
            {
                return;
            }

            IsEnded = true;
            window.Close();
            result.TrySetResult(parameter);
        }
    }

    public static class DialogHost
    {
        private static DialogSession current;

        public static RoutedCommand CloseDialogCommand { get; } = new RoutedCommand();

        static DialogHost()
        {
            CommandManager.RegisterClassCommandBinding(typeof(Window), new CommandBinding(CloseDialogCommand, (s, e) => current?.Close(e.Parameter)));
        }

        public static Task<object> Show(object content, DialogOpenedEventHandler openedEventHandler)
        {
            var window = new Window { Content = content, Owner = Application.Current?.MainWindow, SizeToContent = SizeToContent.WidthAndHeight, WindowStartupLocation = WindowStartupLocation.CenterOwner };
            var session = current = new DialogSession(window);
            window.Show();
            openedEventHandler?.Invoke(window, new DialogOpenedEventArgs(session));
            return session.Task;
        }
    }
}
