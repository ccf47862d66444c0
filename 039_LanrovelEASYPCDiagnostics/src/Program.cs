/*
 * Entry point: lets only one instance run by means of a named mutex, hooks global exception
 * handlers that log and show a message, then builds the main form, starts the engineering system
 * with that form and runs the message loop. A report path given as the first argument is opened
 * when the form is shown.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Lanrovel.EASYPCDiagnostics.HelperClasses;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Customization.Contracts.Services;
using Lanrovel.Engineering.Customization.Lanrovel;

namespace Lanrovel.EASYPCDiagnostics
{
    internal static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            // The name is shared across processes, so a second process finds it held and stops.
            Mutex singleInstanceMutex = new Mutex(true, @"EasyPcDiagnostics");
            bool hasCurrentMutex = false;
            try
            {
                // A timeout of zero tests ownership without blocking; false means another instance
                // holds the mutex.
                hasCurrentMutex = singleInstanceMutex.WaitOne(0, false);

                if (!hasCurrentMutex)
                {
                    MessageBox.Show(Properties.Resources.InstanceAlreadyExists, Properties.Resources.EasyPcDiagnostics);
                    return;
                }
                StartEasypcDiagnostics(args);
            }
            catch (Exception exception)
            {
                EasyPCDiagnosticsLogger.Log(exception.Message, EasyPCDiagnosticsLogType.Error);
                MessageBox.Show(Properties.Resources.ApplicationRunException, exception.GetType().FullName);
            }
            finally
            {
                // Released only by the instance that acquired it; a refused second instance
                // releases nothing.
                if (hasCurrentMutex)
                {
                    singleInstanceMutex.ReleaseMutex();
                    Application.Exit();
                }

            }
        }

        private static void StartEasypcDiagnostics(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.ThreadException += ApplicationOnThreadException;         
            AppDomain.CurrentDomain.UnhandledException += CurrentDomainOnUnhandledException;
            
            string reportFileName = "";
            if (args.Any())
            {
                // A relative path is resolved against the current directory before the form gets
                // it.
                reportFileName = Path.GetFullPath(args[0]);
            }
            // Registered before the form exists, while the form is built before
            // InitializeEnvironment because the system uses the form to marshal calls.
            SystemManager.RegisterInstance<ICustomization>(new Customization("EASY PC Diagnostics"));
            EasyPCDiagnosticsMainForm form = new EasyPCDiagnosticsMainForm(reportFileName);
            EnvironmentInitialisation environmentInitialisation = new EnvironmentInitialisation();
            environmentInitialisation.InitializeEnvironment(form);
            // The environment is started before Run, since the form's Load handler already asks
            // SystemManager for the GUI support service.
            Application.Run(form);
        }

        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private static void CurrentDomainOnUnhandledException(object sender, UnhandledExceptionEventArgs unhandledExceptionEventArgs)
        {
            // ExceptionObject may be a non-Exception object; then nothing is logged or shown.
            Exception exception = unhandledExceptionEventArgs.ExceptionObject as Exception;
            if (exception != null)
            {
                EasyPCDiagnosticsLogger.Log(exception.Message, EasyPCDiagnosticsLogType.Error);
                MessageBox.Show(Properties.Resources.CurrentDomainOnUnhandledException, exception.GetType().FullName);
            }
        }

        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private static void ApplicationOnThreadException(object sender, System.Threading.ThreadExceptionEventArgs threadExceptionEventArgs)
        {
            Exception exception = threadExceptionEventArgs.Exception;
            EasyPCDiagnosticsLogger.Log(exception.Message, EasyPCDiagnosticsLogType.Error);
            MessageBox.Show(Properties.Resources.ApplicationOnThreadException, exception.GetType().FullName);
        }
    }
}
