/*
 * Hosts the WPF App for the setup. Run attaches a dispatcher-level exception handler, then
 * initializes and runs the App on its dispatcher, blocking until the App shuts down. Exceptions
 * thrown during start-up, or left unhandled on the dispatcher, are written as text to a crash file
 * in the temp folder.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Threading;
using Lanrovel.Setup.Frame.Contracts;
using System.Windows.Markup;
using System.Reflection;

namespace Lanrovel.Setup.Frame.Gui
{
    public class GuiSetupApplication : ISetupApplication
    {
        private readonly App wpfApp;

        public GuiSetupApplication(ISetupController controller)
        {
            wpfApp = new App
            {
                Controller = controller
            };
        }

        public void Run()
        {
            try
            {
                if (wpfApp.Dispatcher == null)
                {
                    throw new ApplicationException("Missing Dispatcher");
                }

                // Global exception handling
                wpfApp.Dispatcher.UnhandledException += OnUnhandledException;

                // Invoke from the thread that created the App runs the delegate synchronously, so
                // Run returns only after the App exits.
                wpfApp.Dispatcher.Invoke(() =>
                    {
                        wpfApp.InitializeComponent();
                        wpfApp.Run();
                    }
                );
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void HandleException(Exception e)
        {
            // The name is SetupCrash followed by a local timestamp, and the file holds the full
            // exception text from ToString.
            var fileName = $"SetupCrash{DateTime.Now:yyyyMMdd_hhmmss}.txt";
            File.WriteAllText(
                Path.Combine(
                    Path.GetTempPath(),
                    fileName
                ),
                e.ToString()
            );
        }

        private void OnUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            HandleException(e.Exception);
        }
    }
}
